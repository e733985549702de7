/*
 * A static holder for game-wide state shared across scenes: modes, scores, connection state, both
 * players' user records and references to scene scripts. Player stats, money, experience and sound
 * flags are mirrored in PlayerPrefs. Each Add or Save method changes the static field and writes
 * its key at once, and money and experience are read back when the class is first initialised. It
 * also converts between points and degree angles in two axis conventions, derives levels from
 * total experience, hashes strings to hex MD5 and builds sprites from textures.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography; 
using System.Text; 

public static class mt 
{


public static float force = 850f;

//trayektoria: iduschiy mara obj1
public static float Angle2(Vector3 obj1,Vector3 obj2, int type)
{
	// Returns the direction from obj2 to obj1 in degrees, in the range [0,360). Type 0 uses
	// Atan2(dx,dy), which measures clockwise from +y, and any other type uses Atan2(dy,dx), which
	// measures counterclockwise from +x. The value 57.29578 is 180/π.
	float angle =0f;
	float gyp = obj1.x - obj2.x;
	float kat = obj1.y - obj2.y;
				
	if(type == 0)
	{
		angle = Mathf.Atan2(gyp,kat)*57.29578f;//градусы
	}else{//app for flash
		angle = Mathf.Atan2(kat,gyp)*57.29578f;//градусы
	}
	//func 360 grad coordinat
	if(angle > 0){angle -=360f;}
	// With the line above, a positive angle drops by 360 and comes back, so it is unchanged, while
	// a negative one gains 360. For example, 90 becomes -270 and then 90 again, and -90 becomes
	// 270.
	if(angle < 0){angle = 360f+angle;}
	return angle;
}
//----------------------
public static Vector2 Angle2Vector(float angle, int type)
{
    // Reverses Angle2 for the same type and gives a unit vector. For example, type 0 with 90°
    // gives (1,0), and Angle2 of a point one unit to the right with type 0 also gives 90.
    float x = 0f;
	float y =0f;
	if(type == 0)
	{
		x = Mathf.Sin(angle*Mathf.PI/180f);
		y = Mathf.Cos(angle*Mathf.PI/180f);
	}else{
		x = Mathf.Cos(angle*Mathf.PI/180f);
		y = Mathf.Sin(angle*Mathf.PI/180f);
	}
	return new Vector2(x,y);
}
//--------------------------------
public static gameModes.emodes mode;//mode of games
public static gameModes.emodes fmode;//free modes Levels ot 1..7
//
public static int Layerlevel = 0;
public static int maxGoals;
//ID
public static int bid=0; //1 - player no return board, 2 - opponent no return board
//control defence
public enum eplayer{player1, player2, none}
//
public static bool kick   ; //vivod sobitiya udarov
public static bool motion ;//vivod sobitiya dvizhuscihsa figur
//users
public enum estatgame{find, connection, lost_connection, game, end_game}
/// <summary>
/// user is a struct, so copies are independent, and SetUser2 replaces user2 as a whole.
/// </summary>
public struct user    
{  
public string name;
public Sprite ico;
public string urlIco;
public int level;
//player skin
public int numskin;
public string typeskin;
public int numbase;
//stat_player
public int wins;
public int goals;
public int fwins;
public int countgames;
public string id;
}

public static prepare        pre  ;
public static fox            fox  ;
public static bool           isSip = false;
public static string                   sip  ;
public static bool         isGplus    = false;//google think
public static int          countkick  = 0; //kol vo udarov

public static bool   old_version=false;
public static bool   isFacebook=false;

public static eplayer       player ;
public static user          user1; //vas
public static user          user2; //oppanent

public static bool         AI     =false;

public static estatgame    stateGame =estatgame.find; //состояние игры ищем, подключение, потеря соединения, игра, конец игры
public static bool         findVel   =false;

public static bool         online   =false;
public static bool         isFirst;
public static bool         clickLock = false;

public static List<string> sreturn     ;//costul redirect

//(для сочетания текста       Счёт"+{mt.scoreP1} + ":" +{mt.scoreP2}"
public static int          scoreP1 = 0  ;//Skor 1
public static int          scoreP2 = 0  ;//Skor 2
public static int          sP1=0        ;//Skor Player 1
public static int          sP2=0        ;//Skor Player 2
public static string       sName        ;

public static eplayer      revPlayer    ;//rotate deska avtomati4
//---- Text
public static main         mscript      ;//external acces to main.cs //obj
public static streaming    stream       ; // obj s external acces to streaming.cs
public static string       pos          ; //pozition
public static string       provider     ;//optional information id country code like hu, en, ru, ua etc...  

/// <summary>
/// These initialisers read PlayerPrefs when mt is first used; keys that were never saved give 0.
/// </summary>
public static int money 		= PlayerPrefs.GetInt("money");
public static int total_exp 	= PlayerPrefs.GetInt("total_exp") ;
public static int current_exp 	= PlayerPrefs.GetInt("current_exp");
public static int level_exp		= PlayerPrefs.GetInt("level_exp");

public static void LoadUserStat()
{
	// user1.level is read from the same "level_exp" key that Add_exp writes.
	mt.user1.wins 		 = PlayerPrefs.GetInt("win");		
	mt.user1.goals		 = PlayerPrefs.GetInt("goals");
	mt.user1.fwins  	 = PlayerPrefs.GetInt("fwin");
	mt.user1.countgames  = PlayerPrefs.GetInt("gameplayes");		
	mt.user1.level       = PlayerPrefs.GetInt("level_exp");		
}

/// <summary>
/// Rebuilds the opponent record, with id defaulting to "bot", then applies its skin through
/// mscript.mini_skin2, so mscript has to be assigned already.
/// </summary>
public static void SetUser2(string name2,string url2, int level2, int wins2, int fwins2, int goals2, int countgames2, int numskin, int numbase,string typeskin, string id = "bot" )
{
	user2 = new user();
	user2.name = name2;
	user2.urlIco=url2;
	user2.level =level2;
	user2.wins =wins2;
	user2.fwins=fwins2;
	user2.goals =goals2;
	user2.countgames=countgames2;

	user2.numbase=numbase;
	user2.numskin=numskin;
	user2.typeskin=typeskin;
	user2.id = id;
	
	mt.mscript.mini_skin2.SetSkin(user2.typeskin,user2.numskin);
	// global:: makes the name refer to the fox type rather than mt's static field also named fox.
	global::fox.LoadUserInfo(user2.urlIco);//загрузка иконки и тд
	Debug.Log("URL ico: "+user2.urlIco);
}
//------------money--------

public static void AddMoney(int count){
	// Adding has no upper bound; only RemoveMoney clamps, so removing 50 from 30 leaves 0.
	money +=count;
	SaveMoney();
}

public static void RemoveMoney(int count){
	money -=count;
	if(money<0)
	{
		money=0;
	}
	SaveMoney();
}

public static void SaveMoney(){
	PlayerPrefs.SetInt("money",money);
}

public static void AddCountGames()
{
	user1.countgames +=1;  
	PlayerPrefs.SetInt("gameplayes",user1.countgames);
}

public static void AddWins()
{
	user1.wins +=1;
	PlayerPrefs.SetInt("win",user1.wins);
}

public static void AddGoals()
{
	user1.goals +=1;
	PlayerPrefs.SetInt("goals",user1.goals);
}

public static void AddFWins()
{
	user1.fwins +=1;
	PlayerPrefs.SetInt("fwin",user1.fwins);
}

//exp
public static void Add_exp(int exp)
{
	// The level is recomputed from total_exp before the gain. The loop then carries the surplus
	// across as many levels as it covers, since current_exp is the progress inside the current
	// level. For example, with total and current at 90, adding 130 gives 220: at level 0 the cap
	// is 100, leaving 120 at level 1, whose cap is 100, leaving 20 at level 2, whose cap is 150.
	level_exp = Get_level_exp(total_exp);
	int max_level_exp = Get_next_exp();
	
	total_exp+=exp;
	current_exp+=exp;
	
	while(current_exp >= max_level_exp)
	{
		level_exp +=1;
		current_exp = current_exp - max_level_exp;
		max_level_exp = (level_exp*50)+50;
	}
	user1.level = level_exp;
	PlayerPrefs.SetInt("total_exp",total_exp);
	PlayerPrefs.SetInt("current_exp",current_exp);
	PlayerPrefs.SetInt("level_exp",level_exp);
	
}
/// <summary>
/// Returns the experience needed to finish the current level: 100 at level 0 and 50×level+50 above
/// it, which is never under 100. It also updates the static level_exp as a side effect.
/// </summary>
public static int Get_next_exp()//max exp
{
	int max_level_exp = 100;
	level_exp = Get_level_exp(total_exp);
	if(level_exp > 0)
	{
		max_level_exp = (level_exp*50)+50;
	}
	return max_level_exp;
}

/// <summary>
/// The thresholds add up to 100, 200, 350, 550 and so on, and the result is the index of the first
/// one greater than exp. For example, 150 gives 1 and 350 gives 3, while a negative exp gives 0 and
/// the loop caps the result at 9999.
/// </summary>
public static int Get_level_exp(int exp) //levels
{
	int a=0;
	int c=0;
	for(int i=0; i< 10000; i++)
	{
		if(i==0){a=100;}
		if(i>0){a=a +(i*50)+50;}
		c = i; 
		if(a > exp)
		{break;}
	}
	return c;
}
//-------------
public static int debug_variant = 20;
	
/// <summary>
/// The flags are only set to true here, so they stay at their false default when a key is 0 or
/// missing. Only sound drives AudioListener.volume; music is loaded but changes nothing here.
/// </summary>
public static void LoadSoundSetting()
{
	int s = PlayerPrefs.GetInt("sound");
	int m = PlayerPrefs.GetInt("music");
	if(s == 1){sound = true;}
	if(m == 1){music = true;}
	if(sound){AudioListener.volume=1f;}
	if(!sound){AudioListener.volume=0f;}
}
public static void SaveSoundSetting()
{
	int s = 0;
	int m = 0;
	if(sound){s = 1;}
	if(music){m = 1;}
	PlayerPrefs.SetInt("sound",s);
	PlayerPrefs.SetInt("music",m);
}
//---------------
public static bool sound =false;
public static bool music =false;
//-----------

	public static string CalculateMD5Hash(string input)
	{
		// The input is read as ASCII, so any character outside that range becomes '?' before
		// hashing. The result is 32 uppercase hex digits.
		MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}
	
public static Sprite CreateSpriteFromTexture(Texture2D tex)
{
	Sprite theSprite = null;
	if(tex != null)
	{
			int texWidth = tex.width;
			int texHeight = tex.height;
			// The pivot is centred, and pixels per unit is the average of width and height, so the
			// sprite spans about one unit. For example, 128×128 gives 1×1 units, and 256×128 uses
			// 192 ppu, giving about 1.33×0.67 units.
			theSprite = Sprite.Create(tex, new Rect(0, 0, texWidth, texHeight), new Vector2(0.5f, 0.5f), (float)(texWidth + texHeight) / 2);
			theSprite.name = "AutoSprite";
	}
	return theSprite;
}	
	
public static void CreateSpriteFromTexture(Texture2D tex, out Sprite sp)
{
	if (tex != null)
	{
		int texWidth = tex.width;
		int texHeight = tex.height;
		sp= Sprite.Create(tex, new Rect(0, 0, texWidth, texHeight), new Vector2(0.5f, 0.5f), (float)(texWidth + texHeight) / 2);
	}else{
		// The out overload returns null for a null texture, like the other overload, and leaves
		// the sprite name unset.
		sp = null;
	}
}
	
}
