/*
 * Holds the game's constants in one place: app identity, the virtual screen size, numeric element
 * IDs, Unity tag names, Resources prefab paths, and the index and name tables for music, sounds
 * and particles. Callers combine the path pieces themselves. clGameManager loads the engine from
 * cPREFAB_GAME_PATH plus cPREFAB_ENGINE_NAME, which gives Game/Engine, and loads the HUD from
 * cPREFAB_HUD_NAME alone, at the Resources root.
 */
using UnityEngine;

public class clGameDefs {
    //APP DEFINES
    public const int cAPP_ID = 0;
    /// <summary>
    /// The same version text is repeated inside cAPP_COPYRIGHT, so a version change has to update
    /// both.
    /// </summary>
    public const string cVERSION = "1.0.0";
    public const string cAPP_NAME = "Idle Hoarding 2";
    public const string cAPP_COPYRIGHT = "copyright (c) 2018 calvora (v1.0.0)";

    public const int cSCREEN_VIRTUAL_WIDTH = 768;      //logical game width
    public const int cSCREEN_VIRTUAL_HEIGHT = 1024;     //logical game height

    public const float cASPECT_RATIO = 0.7496617f;

    public const int cTARGET_FRAME_RATE = 60;

    public const float cGAME_SPEED_DEFAULT = 6.0f;

    public const int cNUMBER_PRODUCTS = 31;

    public const string cCALVORA_TWITTER_PAGE = "https://twitter.com/calvora";
    public const string cRATE_APP_URL_IOS = "https://itunes.apple.com/app/idxxxxxxxxxx";
    public const string cRATE_APP_URL_ADR = "market://details?id=com.calvora.idlehoardingtwo";


    //IDENTIFIER ID'S
    public const int cGAME_ELEMENT_NULL = -1;
    public const int cGAME_ELEMENT_PLAYER = 0;
    public const int cGAME_ELEMENT_PLATFORM = 1;
    public const int cGAME_ELEMENT_ITEM = 2;
    public const int cGAME_ELEMENT_BARRIER = 3;
    public const int cGAME_ELEMENT_HAZARD = 4;
    public const int cGAME_ELEMENT_ENEMY = 5;
    public const int cGAME_ELEMENT_PROP = 6;
    public const int cGAME_ELEMENT_PROJECTILE = 100;
    public const int cGAME_ELEMENT_PARTICLE = 101;

    //Game Play Scene
    public const string cTAG_PLAYER = "Player";
    public const string cTAG_PLATFORM = "Platform";
    public const string cTAG_ITEM = "Item";
    public const string cTAG_BARRIER = "Barrier";
    public const string cTAG_HAZARD = "Hazard";
    public const string cTAG_ENEMY = "Enemy";

    public const string cTAG_PROP = "Prop";
    public const string cTAG_PROJECTILE = "Projectile";
    public const string cTAG_CAMERA = "MainCamera";

    public const string cLAYERMASK_GROUND = "Ground";
    public const string cLAYERMASK_SOLID = "Solid";
    public const string cLAYERMASK_PLAYER = "Player";

    public const string cPREFAB_PLAYFIELD_PATH = "Playfield";
    public const string cPREFAB_PLAYFIELD_NAME = "Playfield";

    public const string cPREFAB_MENU_MAIN = "Menus/MenuMain";
    public const string cPREFAB_MENU_PAUSED = "Menus/MenuPaused";

    /// <summary>
    /// Folder prefixes end in a slash so that a prefab name can be appended directly. The menu
    /// paths above already include their folder.
    /// </summary>
    public const string cPREFAB_MANAGER_PATH = "Managers/";
    public const string cPREFAB_GAME_PATH = "Game/";

    public const string cPREFAB_GAME_PLAYERS_PATH = "Game/Players/";
    public const string cPREFAB_SHOP_PLAYERS_PATH = "Game/Shop/";

    public const string cPREFAB_MANAGER_PROFILE_NAME = "ProfileManager";
    public const string cPREFAB_MANAGER_ASSET_NAME = "AssetManager";
    public const string cPREFAB_MANAGER_PATTERN_NAME = "PatternManager";
    public const string cPREFAB_MANAGER_SCENE_NAME = "SceneManager";
    public const string cPREFAB_MANAGER_GAME_NAME = "GameManager";
    public const string cPREFAB_MANAGER_SOUND_NAME = "SoundManager";
    public const string cPREFAB_MANAGER_AD_NAME = "AdManager";
    public const string cPREFAB_MANAGER_IAP_NAME = "IAPManager";
    public const string cPREFAB_MANAGER_NEWS_NAME = "NewsManager";

    public const string cPREFAB_HUD_NAME = "HUD";
    public const string cPREFAB_ENGINE_NAME = "Engine";
    public const string cPREFAB_PLAYER_NAME = "Player";
    public const string cPREFAB_DISPENSER_NAME = "Dispenser";
    public const string cPREFAB_TUTORIAL_NAME = "Tutorial";
    

    //IDENTIFIER STRUCT
    public struct stElementDef{
		/// <summary>
		/// Pairs an element ID with a name and an asset path. The constructor fills all three, but
		/// the default struct value leaves both strings null and pID at 0, which is the player ID
		/// rather than cGAME_ELEMENT_NULL.
		/// </summary>
		public int		pID;        
		public string	pName;		
		public string	pAssetPath;

		
		public stElementDef( int aID, string aName, string aAssetPath ){
			
			pID			= aID;
            pName       = aName;
			pAssetPath	= aAssetPath;
        }
    }


    //MUSICS
    public const int cMUSIC_DEFAULT = 0;
    public const int cMUSIC_GAME = 1;

    public const string cMUSIC_NAME_DEFAULT = "00_Default";
    public const string cMUSIC_NAME_GAME = "01_Game";

    //SOUNDS
    public const int cSOUND_CLICK_TAP = 0;
    public const int cSOUND_COLLECT = 1;
    public const int cSOUND_NEW_HIGHSCORE = 2;
    public const int cSOUND_SINK = 3;
    public const int cSOUND_SKIP = 4;
    public const int cSOUND_UNLOCK_CHAR = 5;
    public const int cSOUND_TARGET_REACHED = 6;
    public const int cSOUND_PERFECT_PRECISION = 7;
    public const int cSOUND_HYPER_THROW = 8;
    public const int cSOUND_THROW_1 = 9;
    public const int cSOUND_THROW_2 = 10;
    public const int cSOUND_THROW_3 = 11;
    public const int cSOUND_UPGRADE = 12;
    public const int cSOUND_SKIP_TAP = 13;
    public const int cSOUND_SWALLOW = 14;
    public const int cSOUND_BUMP = 15;
    public const int cSOUND_BUMP_A = 16;
    public const int cSOUND_BUMP_B = 17;
    public const int cSOUND_BUMP_C = 18;
    public const int cSOUND_BUMP_D = 19;
    public const int cSOUND_FULL = 20;
    public const int cSOUND_POWERUP = 21;

    //Particle Systems
    public const string cPREFAB_PARTICLE_PATH = "Particles/PAR_";

    public const string cPARTICLE_NULL = "";
    public const string cPARTICLE_SPLASH = "Splash";
    public const string cPARTICLE_SPLASH_FINAL = "SplashFinal";
    public const string cPARTICLE_COLLECT_MONEY = "CollectMoney";
    public const string cPARTICLE_SKIP_TAP = "SkipTap";
    public const string cPARTICLE_SKIP_BURST = "SkipBurst";

    public const string cPARTICLE_PERFECT_SPEED_BURST = "PerfectSpeedBurst";
    
    
}
