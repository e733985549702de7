/*
 * Runs a cross-promotion panel. On start it picks the layout for the screen orientation and loads
 * an XML game list from a platform-specific address. Once that list is in advgame, Update builds
 * one big banner and two rows of three game tiles, chosen at random under priority, visibility and
 * genre filters. Each tile downloads its image by id through a coroutine and takes the sprite when
 * the download arrives. The fields selected and swit are shared between tab clicks, orientation
 * handling and the builder: clearing swit makes the next Update destroy the old tiles and pick new
 * ones. Taps on a tile or the banner parse the id back out of the object name and open the store
 * link, logging analytics events along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

public class valratia : MonoBehaviour
{
    /// <summary>
    /// Genre flags set in the inspector; Start turns them into the genre code, and when several are
    /// set the later checks win.
    /// </summary>
    public bool genre_casual = false;
    public bool genre_core = false;
    public bool genre_chd = false;
    public bool genre_plm = false;
    /// <summary>
    /// Genre code compared with each entry's ganre attribute when filling the tile rows; it is
    /// assigned only in Start.
    /// </summary>
    private string genre = "";
    public bool genre_all = true;
    /// <summary>
    /// Id of the host game; it is kept out of the banner and the tiles, and it names the analytics
    /// event category.
    /// </summary>
    public int this_game = 0;
    private RaycastHit2D hit;
    private bool push = false;
    /// <summary>
    /// Current tab: "all", "new" or "top". It chooses which category the banner is drawn from and
    /// which tab sprite is shown opaque.
    /// </summary>
    public string selected;
    /// <summary>
    /// Tab sprites looked up by name. They are found again after a rotation because Find returns
    /// only active objects, and the other layout's copies become the active ones.
    /// </summary>
    private GameObject gall;
    private GameObject gnew;
    private GameObject gtop;
    public GameObject adv_sp;
    public GameObject adv_big_sp;
    public GameObject Port;
    public GameObject Lands;
    /// <summary>
    /// Platform, read in Start before LoadConfig; it picks the android or ios folder for every
    /// download and the link form used on a tap.
    /// </summary>
    private RuntimePlatform os;
    public CGoogleAnalytics ga;
    /// <summary>
    /// Entries parsed from the config. It stays null until a download succeeds, and IsConfig checks
    /// it before any layout or tile work.
    /// </summary>
    public advgames[] advgame;
    private bool first_load = false;
    /// <summary>
    /// False means the tiles must be rebuilt. Update sets it true before building, and tab taps or
    /// an orientation change clear it again.
    /// </summary>
    private bool swit = false;
    private int game_count = 0;
    /// <summary>
    /// Orientation last applied; Update compares it with Screen.orientation to detect a rotation.
    /// </summary>
    private ScreenOrientation scro;
    public Sprite Your_ico;
    public Sprite exit_ico;
    /// <summary>
    /// Set by setSpriteExit so that the exit sprite is put back after a rotation swaps layouts.
    /// </summary>
    private bool _exit_ = false;

    /// <summary>
    /// One game from the config. cat is searched for the substrings "new" and "top"; a priority of
    /// "lo" or "no" lowers the chance of a pick; banner 1 makes the game eligible for the big
    /// banner; force 1 forces it into the banner; show false excludes it everywhere.
    /// </summary>
    public struct advgames
    {
        public int id;
        public string name;
        public string ganre;
        public string cat;
        public string priority;
        public string url;
        public bool show;
        public Sprite spr;
        public int banner;
        public int force;
    }

    void Awake()
    {
        // Keeps the panel and its loaded config alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Swaps the play button sprite for the exit icon and clears the game icon. The flag makes
    /// Update repeat this after a rotation.
    /// </summary>
    public void setSpriteExit()
    {
        GameObject.Find("obv_play").GetComponent<SpriteRenderer>().sprite = exit_ico;
        GameObject.Find("iconGame").GetComponent<SpriteRenderer>().sprite = null;
        _exit_ = true;
    }

    public void LoadConfig()
    {
        // The android path is the default, so any platform other than iOS also reads the android
        // folder.
        string addr = "http://studio.example/promotion/android/";
        switch (os)
        {
            case RuntimePlatform.Android:
                {
                    addr = "http://studio.example/promotion/android/";
                }break;
            case RuntimePlatform.IPhonePlayer:
                {
                    addr = "http://studio.example/promotion/ios/";
                }break;
        }
        addr += "config.xml";
        StartCoroutine(CONFWWW(addr));
    }
    /// <summary>
    /// Parses the config twice. XmlDocument counts the game elements to size advgame, then a
    /// forward XmlTextReader walks the same text and fills entries in document order, so both
    /// passes see the same game elements.
    /// </summary>
    IEnumerator CONFWWW(string url)
    {
        WWW www = new WWW(url);
        // Waits for the download to finish before the error is checked.
        yield return www;
        if (www.error != null)
        {
            // A failed download clears caltaza.isConnection and leaves advgame unchanged.
            caltaza.isConnection = false;
        }
        if (www.error == null)
        {
            var xmlDoc = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(www.text);
            var dataList = xmlDoc.GetElementsByTagName("game");
            int countgame = dataList.Count;
            var reader = new StringReader(www.text);
            var xmlReader = new XmlTextReader(reader);
            xmlReader.XmlResolver = null;
            // A list with no game elements leaves advgame as it was, so on first load IsConfig
            // stays false.
            if (countgame > 0)
            {
                advgame = new advgames[countgame];
                int i = 0;
                while (xmlReader.Read())
                {
                    if (xmlReader.Name == "game" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        string id = xmlReader.GetAttribute("id");
                        string name = xmlReader.GetAttribute("name");
                        string genre = xmlReader.GetAttribute("ganre");
                        string category = xmlReader.GetAttribute("category");
                        string priority = xmlReader.GetAttribute("priority");
                        string game_url = xmlReader.GetAttribute("url");
                        bool show = true;
                        int force = 0;
                        // The presence of a show attribute, whatever its value, hides the entry.
                        if (xmlReader.GetAttribute("show") != null)
                        {
                            show = false;
                        }
                        string banner = xmlReader.GetAttribute("ban");
                        if (xmlReader.GetAttribute("force") != null)
                        {
                            force = int.Parse(xmlReader.GetAttribute("force"));
                        }
                        // id and ban are required. A missing or non-numeric value makes int.Parse
                        // throw, which ends the coroutine with the array only partly filled.
                        advgame[i].id = int.Parse(id);
                        advgame[i].name = name;
                        advgame[i].cat = category;
                        advgame[i].priority = priority;
                        advgame[i].url = game_url;
                        advgame[i].show = show;
                        advgame[i].force = force;
                        advgame[i].ganre = genre;
                        advgame[i].banner = int.Parse(banner);
                        i++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts matches by the length lost when all of them are removed. For example, "new" in
    /// "new_new_top" leaves "__top", so (11 - 5) / 3 = 2.
    /// </summary>
    private int countOccurences(string needle, string haystack)
    {
        return (haystack.Length - haystack.Replace(needle, string.Empty).Length) / needle.Length;
    }

    /// <summary>
    /// Builds the tile image address from the id, padding one-digit ids with a zero (7 gives
    /// adv_07.png, 12 gives adv_12.png), then starts the download into g.
    /// </summary>
    void LoadADV(int id_game, GameObject g)
    {
        string addr = "http://studio.example/promotion/android/adv/";
        switch (os)
        {
            case RuntimePlatform.Android:
                {
                    addr = "http://studio.example/promotion/android/adv/";
                }break;
            case RuntimePlatform.IPhonePlayer:
                {
                    addr = "http://studio.example/promotion/ios/adv/";
                }break;
        }
        if (id_game < 10)
        {
            addr += "adv_0" + id_game.ToString() + ".png";
        }
        if (id_game > 9)
        {
            addr += "adv_" + id_game.ToString() + ".png";
        }
        StartCoroutine(ADVWWW(addr, g, id_game));
    }

    /// <summary>
    /// On success, wraps the downloaded texture in a sprite that covers the whole texture with a
    /// centre pivot and puts it on g.
    /// </summary>
    IEnumerator ADVWWW(string url, GameObject g, int id_game)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            caltaza.isConnection = false;
        }
        if (www.error == null)
        {
            Sprite spr = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5F, 0.5F));
            spr.name = "adv_" + id_game.ToString() + ".png";
            if (g.gameObject != null)
            {
                g.GetComponent<SpriteRenderer>().sprite = spr;
                foreach (Transform child in g.transform)
                {//отключение анимации
                    if (child.gameObject.name == "procloop")
                    {
                        DestroyObject(child.gameObject);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Uses the same naming as LoadADV but reads .jpg files from the banners folder: id 3 gives
    /// bann_03.jpg.
    /// </summary>
    void LoadBanADV(int id_game, GameObject g)
    {
        string addr = "http://studio.example/promotion/android/banners/";
        switch (os)
        {
            case RuntimePlatform.Android:
                {
                    addr = "http://studio.example/promotion/android/banners/";
                }break;
            case RuntimePlatform.IPhonePlayer:
                {
                    addr = "http://studio.example/promotion/ios/banners/";
                }break;
        }
        if (id_game < 10)
        {
            addr += "bann_0" + id_game.ToString() + ".jpg";
        }
        if (id_game > 9)
        {
            addr += "bann_" + id_game.ToString() + ".jpg";
        }
        StartCoroutine(ADVBANWWW(addr, g, id_game));
    }
    /// <summary>
    /// Besides setting the sprite, shows the badge child that matches the banner game's category,
    /// which is looked up in advgame by id.
    /// </summary>
    IEnumerator ADVBANWWW(string url, GameObject g, int id_game)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            caltaza.isConnection = false;
        }
        if (www.error == null)
        {
            Sprite spr = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5F, 0.5F));
            spr.name = "bann_" + id_game.ToString() + ".jpg";
            if (g.gameObject != null)
            {
                g.GetComponent<SpriteRenderer>().sprite = spr;
                foreach (Transform child in g.transform)
                {//отключение анимации и виртуального бэйджа
                    string cat = string.Empty;
                    for (int i = 0; i < advgame.Length; i++)
                    {
                        if (advgame[i].id == id_game)
                        {
                            cat = advgame[i].cat;
                        }
                    }
                    // act is 1 for "new" and 2 for "top". A category containing both ends at 2, so
                    // only the top badge is enabled.
                    int act = 0;
                    if (countOccurences("new", cat) > 0)
                    {
                        act = 1;
                    }
                    if (countOccurences("top", cat) > 0)
                    {
                        act = 2;
                    }
                    switch (act)
                    {
                        case 1:
                            {
                                if (child.gameObject.name == "newgames")
                                {
                                    child.gameObject.SetActive(true);
                                }
                            } break;
                        case 2:
                            {
                                if (child.gameObject.name == "topgames")
                                {
                                    child.gameObject.SetActive(true);
                                }
                            } break;
                    }
                    if (child.gameObject.name == "procloop")
                    {
                        DestroyObject(child.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True once a config has been parsed into advgame.
    /// </summary>
    private bool IsConfig()
    {
        bool a = false;
        if (advgame != null)
        {
            a = true;
        }
        return a;
    }

    /// <summary>
    /// Activates the layout for the current orientation and scales the panel by orthographicSize /
    /// 5.28, multiplied by 1.78 in landscape. A size of 5.28 gives a scale of 1 in portrait and
    /// 1.78 in landscape. The later blocks repeat this and also turn the other layout off.
    /// </summary>
    void Start()
    {
        scro = Screen.orientation;
        if (scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
        { Port.SetActive(true); }
        if (scro == ScreenOrientation.Landscape || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
        { Lands.SetActive(true);
            float cw = 1.78f * Camera.main.orthographicSize / 5.28f;
            gameObject.transform.localScale = new Vector3(cw, cw, cw);
        }
        if (Port.gameObject.activeSelf)
        {
            Lands.SetActive(false);
        }
        if (scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown) { Port.SetActive(true); Lands.SetActive(false);
            float cw = Camera.main.orthographicSize / 5.28f;
            gameObject.transform.localScale = new Vector3(cw, cw, cw);
        }
        if (scro == ScreenOrientation.Landscape || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
        { Lands.SetActive(true); Port.SetActive(false);
            float cw = 1.78f * Camera.main.orthographicSize / 5.28f;
            gameObject.transform.localScale = new Vector3(cw, cw, cw);
        }
        // Starts on the "all" tab, with its sprite opaque and the other two fully transparent.
        gall = GameObject.Find("sp_all");
        gnew = GameObject.Find("sp_new");
        gtop = GameObject.Find("sp_top");
        selected = "all";
        gall.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        gtop.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
        gnew.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
        // os must be set before LoadConfig, which reads it to choose the folder.
        os = Application.platform;
        GameObject.Find("iconGame").GetComponent<SpriteRenderer>().sprite = Your_ico;
        LoadConfig();
        // Starts an analytics session once the config request is queued.
        ga.analytics.TrackSession(true);
        // The checks run in order, so the last true flag wins: casual and plm both set gives
        // "plm". With none set, the code falls back to "all".
        if (genre_all)
        {
            genre = "all";
        }
        if (genre_casual)
        {
            genre = "cas";
        }
        if (genre_core)
        {
            genre = "cor";
        }
        if (genre_chd)
        {
            genre = "chd";
        }
        if (genre_plm)
        {
            genre = "plm";
        }
        if (!genre_core && !genre_all && !genre_casual && !genre_chd && !genre_plm)
        {
            genre_all = true;
            genre = "all";
        }
        // Moves the panel to world position (1000, 1000, 0).
        gameObject.transform.position = new Vector3(1000, 1000, 0);
    }

    /// <summary>
    /// Each frame this handles the logoback check, reapplies layout and scale once the config
    /// exists, rebuilds the tiles when swit is false, then handles taps.
    /// </summary>
    void Update()
    {
        // While no object named logoback exists in the scene, caltaza is hidden and its connection
        // flag cleared on every frame.
        if (GameObject.Find("logoback") == null)
        {
            caltaza.Hide();
            caltaza.isConnection = false;
            if (!caltaza.isConnection)
            {
                caltaza.Hide();
            }
        }
        if (IsConfig())
        {
            // Landscape scale factor: 1.78, or 1.5 when the screen is exactly 640 pixels high. At
            // an orthographicSize of 5.28 that gives a scale of 1.78 or 1.5.
            float hide = 1.78f;
            if (Screen.height == 640)
                hide = 1.5f;
            // This runs every frame, not only on rotation, so the scale follows changes to
            // orthographicSize.
            if (scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
            { Port.SetActive(true); Lands.SetActive(false);
                float cw = Camera.main.orthographicSize / 5.28f;
                gameObject.transform.localScale = new Vector3(cw, cw, cw);
            }
            if (scro == ScreenOrientation.Landscape || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
            { Lands.SetActive(true); Port.SetActive(false);
                float cw = Camera.main.orthographicSize * hide / 5.28f;
                gameObject.transform.localScale = new Vector3(cw, cw, cw);
            }
            // On a rotation, the tab sprites and icon of the newly active layout are looked up
            // again and the current tab is reapplied. Clearing swit makes the tiles rebuild at the
            // new layout's positions.
            if (scro != Screen.orientation)
            {
                scro = Screen.orientation;
                if (scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
                { Port.SetActive(true); Lands.SetActive(false);
                    float cw = Camera.main.orthographicSize / 5.28f;
                    gameObject.transform.localScale = new Vector3(cw, cw, cw);
                }
                if (scro == ScreenOrientation.Landscape || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
                { Lands.SetActive(true); Port.SetActive(false);
                    float cw = Camera.main.orthographicSize * hide / 5.28f;
                    gameObject.transform.localScale = new Vector3(cw, cw, cw);
                }
                gall = GameObject.Find("sp_all");
                gnew = GameObject.Find("sp_new");
                gtop = GameObject.Find("sp_top");
                if (!_exit_)
                {
                    GameObject.Find("iconGame").GetComponent<SpriteRenderer>().sprite = Your_ico;
                }
                if (_exit_)
                {
                    GameObject.Find("iconGame").GetComponent<SpriteRenderer>().sprite = null;
                    setSpriteExit();
                }
                switch (selected)
                {
                    case "all":
                        {
                            selected = "all";
                            gall.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                            gtop.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            gnew.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            swit = false;
                        }break;
                    case "new":
                        {
                            selected = "new";
                            gall.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            gtop.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            gnew.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                            swit = false;
                        }break;
                    case "top":
                        {
                            selected = "top";
                            gall.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            gtop.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                            gnew.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            swit = false;
                        }break;
                }
            }
        }
        // Rebuild; it runs once each time swit is cleared, and only after the config exists.
        if (!swit && IsConfig())
        {
            swit = true;
            int count = 0;
            // Removes the previous tiles and banner by their name suffix. Destruction is deferred
            // to the end of the frame, and this loop runs before the new children are added, so
            // they are not removed.
            foreach (Transform ch in gameObject.transform)
            {
                if (countOccurences("_adv", ch.name) > 0 || countOccurences("_ban", ch.name) > 0)
                {
                    DestroyObject(ch.gameObject);
                }
            }
            // Banner pick: tries random entries until banid is nonzero, for at most 1001 tries. A
            // candidate needs banner 1 and a category that matches the tab; on "all", either "new"
            // or "top" matches.
            int banid = 0;
            int circle = 0;
            while (banid == 0)
            {
                int a = UnityEngine.Random.Range(0, advgame.Length);
                if (countOccurences("new", advgame[a].cat) > 0 && selected == "new" && advgame[a].banner == 1)
                {
                    banid = advgame[a].id;
                }
                if (countOccurences("top", advgame[a].cat) > 0 && selected == "top" && advgame[a].banner == 1)
                {
                    banid = advgame[a].id;
                }
                if (countOccurences("new", advgame[a].cat) > 0 || countOccurences("top", advgame[a].cat) > 0)
                {
                    if (selected == "all" && advgame[a].banner == 1)
                    {
                        banid = advgame[a].id;
                    }
                }
                // Random.Range with ints excludes the upper bound, so p runs from 1 to 99. A "lo"
                // entry survives only for p 1 to 10 and a "no" entry for p 1 to 30, about 10% and
                // 30%.
                int p = UnityEngine.Random.Range(1, 100);
                if (advgame[a].priority == "lo" && p > 10)
                {
                    banid = 0;
                }
                if (advgame[a].priority == "no" && p > 30)
                {
                    banid = 0;
                }
                // The host game is never its own banner.
                if (banid == this_game)
                {
                    banid = 0;
                }
                // Any entry with force 1 other than the host overrides the pick on each try; with
                // several such entries, the last one in the array wins. The show check below can
                // still clear it, because that check tests the random entry a, not the forced one.
                for (int i = 0; i < advgame.Length; i++)
                {
                    if (advgame[i].force == 1 && advgame[i].id != this_game)
                    {
                        banid = advgame[i].id;
                    }
                }
                if (!advgame[a].show)
                {
                    banid = 0;
                }
                // If the cap is reached, banid can still be 0, and then no banner is built.
                circle++;
                if (circle > 1000)
                {
                    break;
                }
            }
            // This event is logged even when banid is 0.
            ga.analytics.TrackEvent("Game - " + this_game.ToString(), "show baner", "id - " + banid.ToString(), 1);
            // Zero marks an empty slot, so the duplicate check below also rejects entries whose id
            // is 0.
            int[] games = new int[3];
            circle = 0;
            while (count < 3)
            {
                int a = UnityEngine.Random.Range(0, advgame.Length);
                bool b = true;
                int c = 0;
                // Rejects entries that are already picked or equal to the banner.
                for (int id = 0; id < 3; id++)
                {
                    if (games[id] == advgame[a].id || advgame[a].id == banid)
                    {
                        b = false;
                    }
                }
                int p = UnityEngine.Random.Range(1, 100);
                if (advgame[a].priority == "lo" && p > 10)
                {
                    b = false;
                }
                if (advgame[a].priority == "no" && p > 30)
                {
                    b = false;
                }
                if (!advgame[a].show)
                {
                    b = false;
                }
                // c reaches 2 only when the entry's genre is neither "all" nor this panel's genre.
                // With genre "cas", entries "all" and "cas" pass and "cor" fails; with genre
                // "all", only "all" entries pass.
                if (advgame[a].ganre != "all")
                {
                    c++;
                }
                if (advgame[a].ganre != genre)
                {
                    c++; ;
                }
                if (c >= 2)
                {
                    b = false;
                }
                // Only "new" entries fill this row, and each pick is logged.
                if (countOccurences("new", advgame[a].cat) > 0 && b && advgame[a].id != this_game)
                {
                    games[count] = advgame[a].id;
                    count++;
                    ga.analytics.TrackEvent("Game - " + this_game.ToString(), "show game", "id - " + advgame[a].id.ToString(), 1);
                }
                // Capped at 1001 tries. Unfilled slots keep id 0 and are still drawn below.
                circle++;
                if (circle > 1000)
                {
                    break;
                }
            }
            count = 0;
            circle = 0;
            // The top row uses the same filters and also skips anything already in games.
            int[] topgames = new int[3];
            while (count < 3)
            {
                int a = UnityEngine.Random.Range(0, advgame.Length);
                bool b = true;
                int c = 0;
                for (int id = 0; id < 3; id++)
                {
                    if (topgames[id] == advgame[a].id || advgame[a].id == banid)
                    {
                        b = false;
                    }
                }
                for (int id = 0; id < 3; id++)
                {
                    if (games[id] == advgame[a].id || advgame[a].id == banid)
                    {
                        b = false;
                    }
                }
                int p = UnityEngine.Random.Range(1, 100);
                if (advgame[a].priority == "lo" && p > 10)
                {
                    b = false;
                }
                if (advgame[a].priority == "no" && p > 30)
                {
                    b = false;
                }
                if (!advgame[a].show)
                {
                    b = false;
                }
                if (advgame[a].ganre != "all")
                {
                    c++;
                }
                if (advgame[a].ganre != genre)
                {
                    c++;
                }
                if (c >= 2)
                {
                    b = false;
                }
                if (countOccurences("top", advgame[a].cat) > 0 && b && advgame[a].id != this_game)
                {
                    topgames[count] = advgame[a].id;
                    count++;
                    ga.analytics.TrackEvent("Game - " + this_game.ToString(), "show game", "id - " + advgame[a].id.ToString(), 1);
                }
                circle++;
                if (circle > 1000)
                {
                    break;
                }
            }
            if (banid > 0)
            {
                // The banner sits at local (-0.5, 3.2) in portrait or (1.3, 1.65) in landscape,
                // scaled by orthographicSize / 5.28 and multiplied by 2.2 in landscape.
                Vector3 pos = new Vector3();
                float scale = 1f;
                if (scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
                {
                    scale = Camera.main.orthographicSize / 5.28f;
                    pos = new Vector3(-0.5F, 3.2f, 0);
                }
                if (scro == ScreenOrientation.Landscape || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
                {
                    scale = Camera.main.orthographicSize * 2.2f / 5.28f;
                    pos = new Vector3(1.3f, 1.65f, 0);
                }
                GameObject adv_ban = Instantiate(adv_big_sp, pos, new Quaternion()) as GameObject;
                adv_ban.transform.localScale = new Vector3(scale, scale, scale);
                int this_id = banid;
                // The parent is set before localPosition so that pos is taken relative to the
                // panel. The "_ban" suffix is what the destroy loop and the tap handler look for.
                adv_ban.transform.parent = gameObject.transform;
                adv_ban.transform.localPosition = pos;
                adv_ban.name = this_id.ToString() + "_ban";
                LoadBanADV(this_id, adv_ban);
            }
            // Top games row. In portrait, x = i * 1.4 - 1.9 gives -1.9, -0.5 and 0.9 at y 1.2; in
            // landscape, x = i * 1.7 - 0.4 gives -0.4, 1.3 and 3.0 at y -0.3.
            for (int i = 0; i < 3; i++)
            {
                Vector3 pos = new Vector3();
                float scale = 1f;
                if (scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
                {
                    scale = Camera.main.orthographicSize * 0.8f / 5.28f;
                    pos = new Vector3(i * 1.4f - 1.9f, 1.2f, 0);
                }
                if (scro == ScreenOrientation.Landscape || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
                {
                    scale = Camera.main.orthographicSize * 1.18f / 5.28f;
                    pos = new Vector3(i * 1.7f - 0.4f, -0.3f, 0);
                }
                GameObject adv_game = Instantiate(adv_sp, pos, new Quaternion()) as GameObject;
                adv_game.transform.localScale = new Vector3(scale, scale, scale);
                int this_id = topgames[i];
                adv_game.transform.parent = gameObject.transform;
                adv_game.transform.localPosition = pos;
                adv_game.name = this_id.ToString() + "_adv";
                LoadADV(this_id, adv_game);
            }
            // New games row: the same x spacing, one row lower, at y -0.5 in portrait or -1.46 in
            // landscape.
            for (int i = 0; i < 3; i++)
            {
                float scale = 1f;
                Vector3 pos = new Vector3();
                if (scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
                {
                    scale = Camera.main.orthographicSize * 0.8f / 5.28f;
                    pos = new Vector3(i * 1.4f - 1.9f, -0.5f, 0);
                }
                if (scro == ScreenOrientation.Landscape || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
                {
                    scale = Camera.main.orthographicSize * 1.18f / 5.28f;
                    pos = new Vector3(i * 1.7f - 0.4f, -1.46f, 0);
                }
                GameObject adv_game = Instantiate(adv_sp, pos, new Quaternion()) as GameObject;
                adv_game.transform.localScale = new Vector3(scale, scale, scale);
                int this_id = games[i];
                adv_game.transform.parent = gameObject.transform;
                adv_game.transform.localPosition = pos;
                adv_game.name = this_id.ToString() + "_adv";
                LoadADV(this_id, adv_game);
            }
        }
        // A tap counts only on the frame the button goes down, only while no logoback object
        // exists, and only while mt.clickLock is false.
        if (Input.GetMouseButtonDown(0) == true && GameObject.Find("logoback") == null && mt.clickLock == false) 
        {
            Vector3 mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            hit = Physics2D.Raycast(mousepos, Vector3.forward);
            if (hit.collider != null)
            {
                // A tab tap sets selected, updates the highlights and clears swit, so the next
                // frame rebuilds the tiles for that tab.
                switch (hit.transform.name)
                {
                    case "sp_all":
                        {
                            selected = "all";
                            gall.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                            gtop.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            gnew.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            swit = false;
                        }break;
                    case "sp_new":
                        {
                            selected = "new";
                            gall.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            gtop.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            gnew.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                            swit = false;
                        }break;
                    case "sp_top":
                        {
                            selected = "top";
                            gall.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            gtop.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                            gnew.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                            swit = false;
                        }break;
                }
                // Tile names have the form "<id>_adv". The id is parsed back out and replaced by
                // the index of its entry in advgame.
                if (countOccurences("_adv", hit.transform.name) > 0)
                {
                    int id = int.Parse(hit.transform.name.Replace("_adv", string.Empty));
                    for (int i = 0; i < advgame.Length; i++)
                    {
                        if (advgame[i].id == id)
                        {
                            id = i;
                            break;
                        }
                    }
                    // Android keeps the market link built from the url field; on iOS the url is
                    // opened as given; other platforms also get the market link.
                    string app = "market://details?id=" + advgame[id].url;
                    ga.analytics.TrackEvent("Game - " + this_game.ToString(), "click game", "id - " + advgame[id].id, 1);
                    switch (os)
                    {
                        case RuntimePlatform.Android:
                            {

                            } break;
                        case RuntimePlatform.IPhonePlayer:
                            {
                                app = advgame[id].url;
                            }break;
                    }
                    Application.OpenURL(app);
                }
                // The banner works the same way, using the name "<id>_ban", and is logged as a
                // banner click.
                if (countOccurences("_ban", hit.transform.name) > 0)
                {
                    int id = int.Parse(hit.transform.name.Replace("_ban", string.Empty));
                    for (int i = 0; i < advgame.Length; i++)
                    {
                        if (advgame[i].id == id)
                        {
                            id = i;
                            break;
                        }
                    }
                    string app = "market://details?id=" + advgame[id].url;
                    ga.analytics.TrackEvent("Game - " + this_game.ToString(), "click banner", "id - " + advgame[id].id, 1);
                    switch (os)
                    {
                        case RuntimePlatform.Android:
                            {

                            } break;
                        case RuntimePlatform.IPhonePlayer:
                            {
                                app = advgame[id].url;
                            }break;
                    }
                    Application.OpenURL(app);
                }
                // The other named buttons open fixed pages, and obv_play calls caltaza.Hide.
                if (hit.transform.name == "obv_fb")
                {
                    Application.OpenURL("http://www.facebook.com/ExampleStudio");
                }
                if (hit.transform.name == "obv_caltaza")
                {
                    Application.OpenURL("http://www.studio.example/android.html");
                }
                if (hit.transform.name == "obv_play")
                {
                    caltaza.Hide();
                }
            }
        }
    }
}
