/*
 * A purchase button for one billing SKU. Once billing is ready it shows the product's price, or a
 * fixed label when a one-time product is already owned. A short tap on the button buys or consumes
 * the SKU through billing_manager.
 */
using UnityEngine;

public class inapp_pattern : MonoBehaviour {

	public string id;

	public billing_manager.SKU sku;

	public GameObject button;

	public TextMesh button_text;

	/// <summary>
	/// Deadline for a tap; a release after this time counts as a drag and is ignored.
	/// </summary>
	float timeTap;

	/// <summary>
	/// When set, a tap consumes the SKU instead of buying it.
	/// </summary>
	public bool isConsume;

	/// <summary>
	/// Marks a product bought once, whose label Start replaces when the inventory reports it owned.
	/// </summary>
	public bool isOneTime;

	public AudioClip sound;

	void Start () {
		if (billing_manager.isSuccess)
		{
			// The price is read only when the inventory holds products, and the owned check below
			// can then overwrite it.
			if (AndroidInAppPurchaseManager.instance.inventory.products.Count > 0)
				button_text.text = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(sku.ToString()).price;

			if (isOneTime && AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(sku.ToString()))
				button_text.text = "Куплено";
		}
	}

	void Update () {

		if (Input.GetMouseButtonDown(0))
		{
			// A release counts as a tap only within 0.15 seconds of the press.
			timeTap = Time.time + 0.15f;
		}


		if (Input.GetMouseButtonUp(0) && !mt.clickLock && Time.time < timeTap)
		{
			RaycastHit2D cast = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			
			if (cast.collider != null)
			{
				if (cast.collider.gameObject == button)
				{
					// Without a ready billing service the button plays its error animation and
					// nothing is bought.
					if (billing_manager.isSuccess)
					{  
						if (sound != null)
							AudioSource.PlayClipAtPoint(sound, Vector3.zero, 0.3f);
						button.GetComponent<Animator>().SetTrigger("push");
						if (!isConsume)
						{
							billing_manager.Purchase(sku);
						} else {
							billing_manager.ConsumePurchase(sku);
						}
					} else {
						button.GetComponent<Animator>().SetTrigger("error");
					}
					
				}
			}
		}
	}
}
