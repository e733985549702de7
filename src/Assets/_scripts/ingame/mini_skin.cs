/*
 * Sets the forward and backward sprites from arrays on the scene's MSD component, which Awake
 * finds, so SetSkin needs Awake to have run first.
 */
using UnityEngine;

public class mini_skin : MonoBehaviour {

	public SpriteRenderer forward;

	public SpriteRenderer backward;

	MSD msd;

	/// <summary>
	/// Easy and flags give both sides the same sprite; premium, pseudo and d3D put S2 forward and
	/// S1 backward; an unmatched type changes nothing.
	/// </summary>
	public void SetSkin(string type, int num_skin)
	{
		if (type == manager_skin.etype.easy.ToString())
		{
			forward.sprite = msd.Easy[num_skin];
			backward.sprite = msd.Easy[num_skin];
		}

		if (type == manager_skin.etype.flags.ToString())
		{
			forward.sprite = msd.Flags[num_skin];
			backward.sprite = msd.Flags[num_skin];
		}

		if (type == manager_skin.etype.premium.ToString())
		{
			forward.sprite = msd.PremiumS2[num_skin];
			backward.sprite = msd.PremiumS1[num_skin];
		}

		if (type == manager_skin.etype.pseudo.ToString())
		{
			forward.sprite = msd.PseudoS2[num_skin];
			backward.sprite = msd.PseudoS1[num_skin];
		}

		if (type == manager_skin.etype.d3D.ToString())
		{
			forward.sprite = msd.S3dS2[num_skin];
			backward.sprite = msd.S3dS1[num_skin];
		}
	}
	
	void Awake () {
		msd = GameObject.FindObjectOfType<MSD>().GetComponent<MSD>();
	}

	void Update () {
	
	}
}
