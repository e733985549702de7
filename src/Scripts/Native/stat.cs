/*
 * Fills the statistics screen once, in Start, from mt.user1 and the experience fields in mt; later
 * changes don't refresh it.
 */
using UnityEngine;

public class stat : MonoBehaviour {
public SpriteRenderer userIco;
public TextMesh namePlayer;
public TextMesh level;
public TextMesh win;
public TextMesh fwin;
public TextMesh goals;
public TextMesh totalgames;

public GameObject exp_p;
public TextMesh exp_t;	
	void Start () {
		// Without a loaded icon the renderer keeps its default sprite.
		if(mt.user1.ico != null)
		{
			userIco.sprite = mt.user1.ico;
		}
		namePlayer.text = mt.user1.name;
		level.text = mt.user1.level.ToString();
		
		win.text = mt.user1.wins.ToString();
		fwin.text = mt.user1.fwins.ToString();
		goals.text = mt.user1.goals.ToString();
		totalgames.text = mt.user1.countgames.ToString();
		
		int level_experience  = mt.current_exp;
		int max_level_exp = mt.Get_next_exp();
		exp_t.text = level_experience.ToString()+" / "+max_level_exp.ToString();
		
		// The bar's x scale is the fraction of the current level completed, so 50 of 150 gives
		// about 0.33. Get_next_exp is at least 100, so the division never divides by zero.
		float v = (float)level_experience/max_level_exp;
		exp_p.transform.localScale = new Vector3(v,1f,1f); 
		
	}
	
	void Update () {
	
	}
}
