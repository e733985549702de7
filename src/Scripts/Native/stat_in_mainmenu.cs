/*
 * Fills the main-menu icon, level, name and money texts from mt.user1 and mt.money once at start,
 * then redraws only the money text when mt.money changes.
 */
using UnityEngine;

public class stat_in_mainmenu : MonoBehaviour {
public SpriteRenderer ico;
public TextMesh level;
public TextMesh Name;
public TextMesh money;
public int oldmoney;

void Start () {
	money.text = mt.money.ToString("# ### ##0").Trim();//вывод денег
	level.text = mt.user1.level.ToString();
	if(mt.user1.ico != null)
	{
		ico.sprite = mt.user1.ico;
	}
	if(mt.user1.name != string.Empty && mt.user1.name != null)
	{ Name.text = mt.user1.name.Replace(' ','\n'); }
}

	
void endAnim()
{
	GetComponent<Animator>().enabled = false;
}
	void Update () {
	
		// Comparing with the last shown value avoids reformatting the money string on every frame.
		if(mt.money != oldmoney)
		{
			money.text = mt.money.ToString("# ### ##0").Trim();//вывод денег
			oldmoney = mt.money;
		}	
	}
}
