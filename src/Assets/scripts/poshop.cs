/*
 * Handles one purchasable position card. A button click buys it when mt.money is at least coins,
 * and otherwise sets the "error" trigger; on an owned card the click makes it active. The active
 * id is kept in the shared "pos_active" string. Every card compares itself with that string each
 * frame to set its scale, highlight and label.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class poshop : MonoBehaviour {

	public int coins;
	public bool isFree = false;
	public string id;
	public int pos_num;
	public TextMesh text_coins;
	public TextMesh text_button;
	public GameObject button;
	public bool select;
	public bool isBuy;
	public GameObject selected;
	public Color32 c_buy;
	public Color32 c_select;
	public Color32 c_text;

	void Start(){
		// pos_num 2 gives id "pos_2" and ownership key "isBuy-pos_2"; isFree marks the card owned
		// whatever is stored.
		id = "pos_" + pos_num;
		text_button.color = c_text;

		if(PlayerPrefs.GetInt("isBuy-" + id) == 1)
			isBuy = true;

		if(isFree)
			isBuy = true;
	}

	void Update () {
		id = "pos_" + pos_num;

		if (Input.GetMouseButtonDown(0)) {
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
			if (hit.collider != null) {
				if (hit.collider.gameObject == button) {
					if(isBuy && !select){
						select = true;
						PlayerPrefs.SetString("pos_active", id);
						PlayerPrefs.SetInt("pos_selected", pos_num);
						button.GetComponent<Animator>().SetTrigger("push");
					}
					// A purchase also selects the card and stores both "pos_selected" and
					// "pos_active", so one click buys and activates it.
					if(!isBuy && mt.money >= coins){
						mt.money -= coins;
						mt.SaveMoney();
						select = true;
						isBuy = true;

						PlayerPrefs.SetInt("isBuy-" + id, 1);

						PlayerPrefs.SetInt("pos_selected", pos_num);
						PlayerPrefs.SetString("pos_active", id);
						button.GetComponent<Animator>().SetTrigger("push");
					}else if(!isBuy && mt.money < coins){
						button.GetComponent<Animator>().SetTrigger("error");
					}
				}
			}
		}

		if(select){
			if(!selected.activeSelf){
				selected.SetActive(true);
				button.GetComponent<SpriteRenderer>().color = c_select;
			}
			transform.localScale = Vector3.one;
		}else {
			transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		}

		// The stored string overrides the click result, so all cards but the one matching
		// "pos_active" lose their highlight.
		if(PlayerPrefs.GetString("pos_active") == id){
			select = true;
			button.GetComponent<SpriteRenderer>().color = c_select;
		}else if(PlayerPrefs.GetString("pos_active") != id){
			select = false;
			selected.SetActive(false);
			button.GetComponent<SpriteRenderer>().color = c_buy;
		}

		if(!isBuy){
			// An unowned card shows its price on the button, so 2500 appears as "2 500".
			text_button.text = coins.ToString("# ###").Trim();
		}
		if(isBuy && !select)
			text_button.text = loc.get("select");
		if(isBuy && select)
			text_button.text = loc.get("selected");
	}
}
