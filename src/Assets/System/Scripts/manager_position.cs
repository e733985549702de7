/*
 * Places one piece at a formation slot. Awake loads up to eight slots for this piece's tag from
 * the positions XML resource, then applies the slot saved under pos_selected: as stored for
 * player1, mirrored for player2. Each placement copies the result into id_stream.pos.
 */
using UnityEngine;
using System.IO;
using System.Globalization;
using System.Xml;

public class manager_position : MonoBehaviour {
	public Vector2[] pos;
	public Vector2 myPos;

	public string tag;
	public int cp;
	public bool save;
	public bool saveToTag;
	// Use this for initialization
	void Awake () {
		pos = new Vector2[8];
		Load();
		cp = PlayerPrefs.GetInt("pos_selected");
		if(GetComponent<fishka>().player == mt.eplayer.player1)
		{
			SetPos(cp);
		}else
		{
			SetReversePos(cp);
		}
		GetComponent<id_stream>().pos = transform.localPosition;
	}
	// Update is called once per frame
	void Update () {
	}
	
	public void SetPos(int ipos)
	{
		if(ipos<pos.Length && ipos>-1)
		{
			// Stored values are half-scale: (1.5, -0.5) becomes (3, -1) here, or (-3, 1) through
			// SetReversePos. An index outside 0 to 7 leaves the piece where it is.
			transform.localPosition = pos[ipos]*2;
		}
		GetComponent<id_stream>().pos = transform.localPosition;
	}
	
	public void SetReversePos(int ipos)
	{
		if(ipos<pos.Length && ipos>-1)
		{
			transform.localPosition = pos[ipos]*-2;
		}
		GetComponent<id_stream>().pos = transform.localPosition;
	}
	
	void Load()
	{
		string xmlString = Resources.Load<TextAsset>("positions").ToString();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xmlString);
		XmlTextReader reader = new XmlTextReader(new StringReader(xmlString));
		reader.XmlResolver = null;
		while(reader.Read())
		{
			if(reader.Name == "pos")
			{
				string id = reader.GetAttribute("id");
				// Only entries whose id matches tag are read; pos indexes the eight-slot array,
				// and the invariant culture makes a dot the decimal separator.
				if(id == tag)
				{
					int p = int.Parse(reader.GetAttribute("pos"));
					Vector2	vp = new Vector2(float.Parse(reader.GetAttribute("x"),CultureInfo.InvariantCulture),float.Parse(reader.GetAttribute("y"),CultureInfo.InvariantCulture));
					pos[p] = vp;
				}
			}
		}
	}
	void BackUP(){
		if(saveToTag){
		int c =0;
		foreach(var m in pos){
			mt.pos  = mt.pos + "<pos id=\"" + tag + "\" pos=\"" +c+ "\" x=\"" + pos[c].x + "\" y=\"" + pos[c].y + "\"/>" +"\n";
			c++;
		}
		saveToTag = false;
		}
		if(save){
			save = false;
		}
	}
}
