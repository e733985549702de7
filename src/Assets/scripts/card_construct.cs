/*
 * Shows one saved skin slot ("construct" card) and lets the player create it, select it as the
 * active skin or delete it. All state lives in PlayerPrefs under keys built from id. Awake draws
 * the card as empty or filled and marks it if it is the selected slot. Update handles short taps
 * on the card, its clear button and its select button, and every frame syncs the selected look
 * with the shared "selectconscruct" key, so selecting one card unmarks the others. The delete path
 * runs through a yes/no window, a delayed "clear" animation and Clear, which also picks a new
 * selected slot when needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class card_construct : MonoBehaviour
{

    /// <summary>
    /// Prefix of this slot's PlayerPrefs keys and the value stored in "selectconscruct" when the
    /// slot is selected; Clear looks for ids of the form cardconstruct_1 to cardconstruct_5.
    /// </summary>
    public string id;
    string type;
    /// <summary>
    /// Base sprite index into mainSp/mainSh and skin index into the category arrays, both loaded
    /// from PlayerPrefs.
    /// </summary>
    int numbase;
    int numskin;

    public GameObject button;
    public TextMesh button_text;
    public Color32 cselect, cNoSelect;
    public bool isEmpty;
    public GameObject create;
    public SpriteRenderer main, mainSH, backward, forward;
    public bool isSelect;
    public GameObject gselect, gclear;
    MSD msd;
    public string scene;
    public AudioClip sound;
    /// <summary>
    /// Deadline 0.15 seconds after a press; only releases before it are handled as taps.
    /// </summary>
    float timeTap;

    void Awake()
    {
        // The MSD found in the scene supplies every sprite array used by this card.
        msd = FindObjectOfType<MSD>();

        isEmpty = true;
        // A stored value of 1 under id + "empty" means the slot holds a skin; any other value,
        // including a missing key, leaves it empty.
        if (PlayerPrefs.GetInt(id + "empty") == 1)
        {
            isEmpty = false;
        }

        if (PlayerPrefs.GetString("selectconscruct") == id)
        {
            isSelect = true;
        }


        // An empty slot shows the default base and the first easy skin, shows the create prompt
        // and hides the select button.
        if (isEmpty)
        {
            this.main.sprite = msd.mainSp[0];
            mainSH.sprite = msd.mainSh[0];
            forward.sprite = null;
            backward.sprite = msd.Easy[0];

            this.button.GetComponent<SpriteRenderer>().color = this.cNoSelect;
            this.create.SetActive(true);
            this.button.SetActive(false);

        }
        //не пусто
        if (!isEmpty)
        {
            gclear.SetActive(true);
            this.button.SetActive(true);
            this.button.GetComponent<SpriteRenderer>().color = this.cselect;
            //формируем
            this.type = PlayerPrefs.GetString("type" + id);
            // type is the enum name string written for this slot, compared against
            // manager_skin.etype names in SetSkin.
            this.numbase = PlayerPrefs.GetInt("numbase" + id);
            this.numskin = PlayerPrefs.GetInt("numskin" + id);
            this.SetSkin();
        }

        // The selected slot shows its highlight and the localized "selected" label.
        if (isSelect)
        {
            this.gselect.SetActive(true);

            this.button_text.text = loc.get("selected");
        }
    }
	
	// Update is called once per frame
	void Update()
    {
        // The press time is stamped on every press, anywhere on screen.
        if (Input.GetMouseButtonDown(0))
        {
            timeTap = Time.time + 0.15f;
        }
        // A release is handled only when mt.clickLock is off and it comes within 0.15 seconds of
        // the press.
        if (Input.GetMouseButtonUp(0) && !mt.clickLock && Time.time < timeTap)
        {
            Vector3 mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            RaycastHit2D hit = Physics2D.Raycast(mp, Vector3.forward);
            if (hit.collider != null)
            {
                // Tapping an empty card stores this id in "createconstruct" and opens the skin
                // scene after 0.1 seconds.
                if (hit.collider.gameObject == this.gameObject && isEmpty)
                {
                    //в бдэкран будем, а там сформируем скины
                    PlayerPrefs.SetString("createconstruct", id);
                    if (sound != null)
                    {
                        AudioSource.PlayClipAtPoint(sound, Vector3.zero, 0.3f);
                    }
                    Invoke("Open", 0.1f);
                }
                // Tapping the clear button on a filled card opens the "yesno" window from
                // Resources; WinRes receives its answer.
                if (hit.collider.gameObject == this.gclear && !isEmpty)
                {
                    if (sound != null)
                    {
                        AudioSource.PlayClipAtPoint(sound, Vector3.zero, 0.3f);
                    }
                    win closewin = (Instantiate(Resources.Load("yesno"), Vector3.zero, default(Quaternion)) as GameObject).GetComponent<win>();
                    closewin.OnResult += WinRes;
                    closewin.SetWin(loc.get("delete"), loc.get("deletefull"));
                }

                // Selecting writes this id to "selectconscruct" and copies this slot's skin into
                // the active skin keys.
                if (hit.collider.gameObject == this.button && !isSelect)
                {
                    if (sound != null)
                    {
                        AudioSource.PlayClipAtPoint(sound, Vector3.zero, 0.3f);
                    }
                    this.button.GetComponent<Animator>().SetTrigger("push");
                    isSelect = true;
                    PlayerPrefs.SetString("selectconscruct", this.id);
                    SaveSkin();
                }
                else if (hit.collider.gameObject == this.button && isSelect)
                {
                    // Tapping the button of an already selected card only plays the "error"
                    // animation.
                    if (sound != null)
                    {
                        AudioSource.PlayClipAtPoint(sound, Vector3.zero, 0.3f);
                    }
                    this.button.GetComponent<Animator>().SetTrigger("error");
                }
            }
        }

        // The selected state is re-read from PlayerPrefs every frame, so a card selected elsewhere
        // unmarks this one on the next frame.
        if (PlayerPrefs.GetString("selectconscruct") == this.id)
        {
            isSelect = true;
        }
        else
        {
            isSelect = false;
        }
        //раставляем при слушании сохранений
        if (isSelect && !gselect.activeSelf)
        {
            // When this card becomes selected through the saved key, it also writes its skin as
            // the active one.
            gselect.SetActive(true);
            this.button_text.text = loc.get("selected");
            this.SaveSkin();
        }
        if (!isSelect && gselect.activeSelf)
        {
            this.gselect.SetActive(false);
            this.button_text.text = loc.get("select");
        }
    }

    void SaveSkin()
    {
        //сохраняем скин в активные
        PlayerPrefs.SetString("type_skin", type);
        // The active skin is stored under the shared "type_skin", "num_skin" and "num_base" keys.
        PlayerPrefs.SetInt("num_skin", numskin);
        PlayerPrefs.SetInt("num_base", numbase);
    }

    void WinRes(win.eresult res)
    {
        // Only an ok answer starts the clear animation, after a 0.3 second delay.
        if (res == win.eresult.ok)
        {
            Invoke("animClear", 0.3f);
        }
    }

    void animClear()
    {
        GetComponent<Animator>().SetTrigger("clear");
    }

    //определяем скин
    void SetSkin()
    {
        //базовый скин
        this.main.sprite = msd.mainSp[numbase];
        // The base sprites follow numbase. easy and flags skins use only the back layer, while
        // premium and d3D also fill the front layer, drawn at sorting order 2 and 4.
        mainSH.sprite = msd.mainSh[numbase];
        if (type == manager_skin.etype.easy.ToString())
        {
            forward.sprite = null;
            backward.sprite = msd.Easy[numskin];
        }
        //флаги
        if (type == manager_skin.etype.flags.ToString())
        {
            forward.sprite = null;
            backward.sprite = msd.Flags[numskin];
        }
        //избранные
        if (type == manager_skin.etype.premium.ToString())
        {
            forward.sprite = msd.PremiumS2[numskin];
            backward.sprite = msd.PremiumS1[numskin];
            forward.sortingOrder = 2;
        }
        //3D
        if (type == manager_skin.etype.d3D.ToString())
        {
            forward.sprite = msd.S3dS2[numskin];
            backward.sprite = msd.S3dS1[numskin];
            forward.sortingOrder = 4;
        }
    }

    void Clear()
    {
        // Marks the slot empty in PlayerPrefs and restores the empty-card look, hiding the clear
        // button and the highlight.
        PlayerPrefs.SetInt(id + "empty", 0);
        isEmpty = true;

        PlayerPrefs.SetInt(id + "select", 0);
        isSelect = false;

        if (isEmpty)
        {
            this.main.sprite = msd.mainSp[0];
            mainSH.sprite = msd.mainSh[0];
            forward.sprite = null;
            backward.sprite = msd.Easy[0];

            this.button.GetComponent<SpriteRenderer>().color = this.cNoSelect;
            this.create.SetActive(true);
            this.button.SetActive(false);
            gclear.SetActive(false);
            gselect.SetActive(false);

            //ставим по умолчанию
            if (PlayerPrefs.GetString("selectconscruct") != id)
            {
                // When this card was not the selected slot, clearing stops here; otherwise the
                // active skin and this slot's saved skin fall back to easy skin 0 on base 0.
                return;
            }
            PlayerPrefs.SetString("type_skin", manager_skin.etype.easy.ToString());
            PlayerPrefs.SetInt("num_skin", 0);
            PlayerPrefs.SetInt("num_base", 0);
            PlayerPrefs.SetString("type" + id, manager_skin.etype.easy.ToString());
            PlayerPrefs.SetInt("numbase" + id, 0);
            PlayerPrefs.SetInt("numskin" + id, 0);
            PlayerPrefs.SetString("active_pattern", string.Empty);

            PlayerPrefs.SetString("selectconscruct", string.Empty);

            // The first of slots 1 to 5 whose empty flag is 1 (a filled slot) becomes the new
            // selection; if none is found, the selection stays empty.
            for (int i = 1; i < 6; i++)
            {
                if (PlayerPrefs.GetInt("cardconstruct_" + i + "empty") == 1)
                {
                    PlayerPrefs.SetString("selectconscruct", "cardconstruct_" + i);
                    break;
                }
            }
        }
    }

    void Open()
    {
        // The current scene name is pushed onto the shared mt.sreturn list, created on first use,
        // before the configured scene is loaded.
        if (mt.sreturn == null)
        {
            mt.sreturn = new List<string>();
        }
        mt.sreturn.Add(Application.loadedLevelName);
        Application.LoadLevel(scene);
    }
}
