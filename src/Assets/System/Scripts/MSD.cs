using UnityEngine;

// Sprite and price tables of the chip skins (filled in the scene, as Unity's inspector did).
public class MSD : MonoBehaviour {

	/// <summary>
	/// Each Coins array is read at the same index as its sprite array, so it must be at least as
	/// long as that sprite array.
	/// </summary>
	public Sprite[] mainSp;
	public Sprite[] mainSh;
	public Sprite[] Easy;
	public Sprite[] Flags;
	public Sprite[] PremiumS1;
	public Sprite[] PremiumS2;
	public Sprite[] PseudoS1;
	public Sprite[] PseudoS2;
	public Sprite[] S3dS1;
	public Sprite[] S3dS2;

	public int[] CoinsMainSp;
	public int[] CoinsEasy;
	public int[] CoinsFlags;
	public int[] CoinsPremium;
	public int[] CoinsPseudo;
	public int[] CoinsS3dS1;

	public int kvant = 10;
}
