/*
 * Runs the account screen: a list of accounts with select and delete, a name entry form, and a
 * delete confirmation. Three states (MAIN, INPUT and DEL) choose which of these OnGUIFunc draws
 * each GUI pass, and buttons switch between them. Start opens the entry form when no account
 * exists, and otherwise opens the list. On close, the chosen account's game data is reloaded if it
 * differs from the account active when the screen opened. User data is then saved and the main
 * menu is restored.
 */
using UnityEngine;
using System;

public class LoginData:HelpData
{
	public Texture m_UIHighlight = null;
	//state machine
	protected StateMachine<LoginData> m_loginstate;
	
	/// <summary>
	/// True only when the screen opened with no accounts. The first account created then closes the
	/// screen straight away.
	/// </summary>
	protected bool m_firstTimeToPlay = false;
	
	private string m_userName = string.Empty;
	/// <summary>
	/// Name awaiting deletion; set by a row's delete button and read by the DEL state.
	/// </summary>
	private string m_delName = string.Empty;
	
	private int m_SelectID = -1;
	
	/// <summary>
	/// Account active when the screen opened; the close button compares against it to decide
	/// whether game data must be reloaded.
	/// </summary>
	string m_lastName = string.Empty;
	
	/// <summary>
	/// Scroll offset of the account list, shared between the scroll view and touch dragging in
	/// MAIN.Execute.
	/// </summary>
	private Vector2 m_scroll = new Vector2();

	// Use this for initialization
	void Start () 
	{
		m_loginstate = new StateMachine<LoginData>(this);
		// The state is set before the rest of Start runs, and OnGUIFunc draws nothing while the
		// machine is still null.
		if( GameData.UserCount == 0 )
		{
			m_loginstate.SetState(INPUT.Instance);
			m_firstTimeToPlay = true;
		}
		else 
		{
			m_loginstate.SetState(MAIN.Instance);
		}
		m_lastName = GameData.UserName;
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_loginstate.UpdateState();
	}
	
	public override void OnGUIFunc(float wndwidth,float wndheight,float butWidth,float butHeight,float uiscale)
	{
		if(m_loginstate == null)
		{
			return ;
		}
		
		// Shared bottom row of buttons: 10% of the height up from the window bottom, plus 1.2
		// button heights.
		float yy = wndheight - wndheight*0.1f - butHeight*1.2f;
		
		//textfield size
		float texwid = GUI.skin.textField.normal.background.width;
		float texht = GUI.skin.textField.normal.background.height;
		
		float xpos = wndwidth*0.1f;
		// Row positions scale with screen width against a 1024 baseline; at 2048 pixels wide the
		// first row starts at 120.
		float yy2For = 60f*(Screen.width/1024f);
	    float height2For  = 28f;
		GUIStyle styleListFor = GUI.skin.GetStyle("list");
		if(m_loginstate.IsState(MAIN.Instance))
		{
			// With 15 or more accounts this disables the header and the create row. Input is turned
			// back on after the create row, so account rows stay clickable.
			if(GameData.UserCount>=15)
		    {
			    GUI.enabled = false;	
		    }
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.color = new Color(1,1,0);
			if (GameData.Language==0)
			{
			    GUI.Label( new Rect(0,wndheight*0.17f,wndwidth,50 ), "请选择或创建新的用户("+GameData.UserCount+")");
			}
			else if (GameData.Language==1)
			{
			    GUI.Label( new Rect(0,wndheight*0.17f,wndwidth,50 ), " Select or create a new account("+GameData.UserCount+")");
			}
			
			GUI.color = new Color(1,1,1);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			//count line
			int maxLines = 15;
			
			//draw list
			Rect rect1 = new Rect(10 ,wndheight*0.25f,
				            wndwidth*0.9f, wndheight*0.45f);
			// The content area is sized for 15 rows of 28 pixels, whatever the account count, and
			// the view scrolls over that fixed area.
			Rect rect2 = new Rect(10 ,wndheight*0.10f,
				            wndwidth*0.72f, (maxLines)*height2For);
		    m_scroll = GUI.BeginScrollView(rect1,m_scroll,rect2);
		    // Index -1 is the create row drawn above the accounts; indices from 0 up are the
		    // accounts in stored order.
		    for(int i=-1;i<GameData.UserCount;i++)
		    {
				//create new name;
				if(i == -1)
				{
					GUI.color = new Color(0,1,0);
					styleListFor.alignment = TextAnchor.MiddleCenter;
					string txt = string.Empty;
					if (GameData.Language==0)
					{
						txt = "(点击这里,创建新用户)";
					}
					else if (GameData.Language==1)
					{
						txt = "(Click to create a new account)";
					}
				    if(GUI.Button( new Rect(wndwidth*0.28f, yy2For , wndwidth*0.43f, height2For),
				                              txt,"list" ))
				    {
					   m_loginstate.SetState(INPUT.Instance);
					   GUI.color = new Color(1,1,1);
					   styleListFor.alignment = TextAnchor.MiddleLeft;
					   // Breaking out skips drawing the remaining rows this pass, because the
					   // state has already changed.
					   break;
				    }
					yy2For+=height2For;
					GUI.color = new Color(1,1,1);
					styleListFor.alignment = TextAnchor.MiddleLeft;
					GUI.enabled = true;
				}
				else
				{
					GUI.color = new Color(1,1,0.5f);
					
					GUI.skin.label.alignment = TextAnchor.MiddleLeft;
					GUI.Label( new Rect(xpos,yy2For, 100,height2For), (i+1).ToString()+".");
					GUI.skin.label.alignment = TextAnchor.UpperLeft;
					
				    GUI.color = new Color(1,1,1);
			        
					GUI.color = new Color(1,1,0.5f);
				    if(GUI.Button( new Rect(xpos + 30, yy2For , 235, height2For),
				                              GameData.UserNames[i],"list" ))
				    {
					    m_SelectID = i;
						GameData.UserName = GameData.UserNames[i];
				    }
			        GUI.color = new Color(1,1,1);
					// The highlight is chosen by comparing names with the current user, not by
					// m_SelectID, so it follows GameData.UserName after any change.
					if(GameData.UserName.CompareTo(GameData.UserNames[i])==0)
					{
						GUI.DrawTexture( new Rect(xpos + 30, yy2For , 235, height2For), m_UIHighlight );
					}
					
					GUI.color = new Color(1,0.1f,0.1f);
					string delete = string.Empty;
					if (GameData.Language==0)
					{
						delete = "(删除)";
					}
					else if (GameData.Language==1)
					{
						delete = "(Delete)";
					}
				    if(GUI.Button( new Rect(wndwidth*0.68f, yy2For , 70 , height2For),
				                              delete,"list" ))
				    {
					   m_delName = GameData.UserNames[i];
					   m_loginstate.SetState(DEL.Instance);
					   // This breaks for the same reason as the create row. EndScrollView below
					   // still runs, so the scroll view stays balanced.
					   break;
				    }
					
			        GUI.color = new Color(1,1,1);
				    yy2For+=height2For;
				}
		    }
			
			GUI.EndScrollView();
			GUI.enabled = true;
			//EXIT
			if(GameData.UserCount<=0 || GameData.UserName.Length<=0)
			{
				GUI.enabled = false;
			}
			if(GUI.Button( new Rect(wndwidth*0.90f - butWidth*1.1f, yy,	butWidth,  butHeight), string.Empty, "CloseBut" ))
			{
				// Game data is reset and reread only when the selection changed. If the read
				// fails, data is reset again so the new account starts from defaults.
				if(m_lastName.CompareTo(GameData.UserName)!=0)
				{
				    GameData.IniAllData();
                    bool isread = GameData.ReadGameData();
		            if(!isread)
			        {
			            GameData.IniAllData();
			        }
				}
				
				//Save user data
				GameData.SaveUserData();
				
				// The parent is destroyed before the main menu state is set, so the login window
				// does not stay on screen.
				MonoBehaviour.Destroy(m_Parent);
				MainMenu.Inst.m_state.SetState(MainMenu.MainMenuMain.Inst);
			}
			GUI.enabled = true;
        }
		else if(m_loginstate.IsState(INPUT.Instance))
		{
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.color = new Color(1,1,0);
			if (GameData.Language==0)
			{
			    GUI.Label( new Rect(0,wndheight*0.3f,wndwidth,50 ), "请输入用户名,创建一个新的用户");
			}
			else if (GameData.Language==1)
			{
			    GUI.Label( new Rect(0,wndheight*0.3f,wndwidth,50 ), "Please enter a user name to create an account");
			}
			GUI.color = new Color(1,1,1);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			// Account names are limited to 10 characters by the text field.
			m_userName = GUI.TextField(new Rect (wndwidth*0.5f - texwid*0.5f, 
			                                     wndheight*0.4f, 
												 texwid,    
												texht), m_userName, 10);
			// With no accounts, going back is disabled, so the first launch must create one.
			if(GameData.UserCount == 0)
			{
				GUI.enabled = false;
			}
			//back
			if(GUI.Button( new Rect(wndwidth*0.5f + butWidth*0.5f, yy,	butWidth,  butHeight), string.Empty, "CloseBut" ))
			{
				m_loginstate.SetState(MAIN.Instance);
			}
			GUI.enabled = true;
			//OK
			if(m_userName.Length <=0)
			{
				GUI.enabled = false;
			}
			else
			{
				// OK is disabled for an empty name or a name that exactly matches an existing
				// account, so duplicates cannot be added.
				for(int i=0;i< GameData.UserCount;i++)
				{
					if(m_userName.CompareTo(GameData.UserNames[i])==0)
					{
						GUI.enabled = false;
						break;
					}
				}
			}
			
			if(GUI.Button( new Rect(wndwidth*0.5f - butWidth*1.5f, yy,	butWidth,  butHeight), string.Empty , "but_ok" ))
			{
				GameData.AddNewUser(m_userName);
				//Save user data
				GameData.SaveUserData();
				Debug.Log("user count:"+GameData.UserCount);
				m_loginstate.SetState(MAIN.Instance);
				
				// The account at index UserCount - 1 is taken as the new one and becomes the
				// current user.
				m_SelectID = GameData.UserCount-1;
				GameData.UserName = GameData.UserNames[m_SelectID];
				
				if(m_firstTimeToPlay)
				{
				  m_firstTimeToPlay = false;
				  MonoBehaviour.Destroy(m_Parent);
				  MainMenu.Inst.m_state.SetState(MainMenu.MainMenuMain.Inst);
				}
			}
			
			GUI.enabled = true;
		}
		else if(m_loginstate.IsState(DEL.Instance))
		{
			
			GUI.color = new Color(1,1,0.5f);
			//Label
			if (GameData.Language==0)
			{
			    // The prompt names the account that the row's delete button stored.
			    GUI.Label( new Rect(0,0,wndwidth,wndheight*0.7f), "要永久删除用户   "+m_delName + "   吗?\n\n确定请按(O),返回请按(X)","MidAlignLabel"  );
			}
			else if (GameData.Language==1)
			{
			    GUI.Label( new Rect(0,0,wndwidth,wndheight*0.7f), "Delete this account ( "+m_delName + " ) permanently?\n\nClick (0) to confirm, (x) to cancel","MidAlignLabel"  );
			}
			GUI.color = new Color(1,1,1);
			
			//name
			if(m_delName.Length <=0)
			{
				GUI.enabled = false;
			}
			if(GUI.Button( new Rect(wndwidth*0.5f + butWidth*0.5f, yy,	butWidth,  butHeight), string.Empty, "CloseBut" ))
			{
				m_delName = string.Empty;
				m_loginstate.SetState(MAIN.Instance);
			}
			GUI.enabled = true;
			//OK
			if(GUI.Button( new Rect(wndwidth*0.5f - butWidth*1.5f, yy,	butWidth,  butHeight), string.Empty, "but_ok"  ))
			{
			   // The delete is confirmed here. The name is cleared after the state returns to the
			   // list, and the current selection is left as it was.
			   GameData.RemovewUser(m_delName);
			   Debug.Log("user count:"+GameData.UserCount);
			   m_loginstate.SetState(MAIN.Instance);
			   m_delName = string.Empty;
			}
		}
	}
	
	//statemachine class MAIN start
	public class MAIN:State<LoginData>
	{
		public static MAIN Instance =  new MAIN();
		
		public  override bool Enter(LoginData t)
		{
			return false;
		}
		
		/// <summary>
		/// A touch drag scrolls the list by adding the finger's vertical movement to the scroll
		/// offset.
		/// </summary>
		public  override bool Execute(LoginData t)
		{ 
			//scroll
			if(Input.touches.Length>0 )
			{
				if(Input.touches[0].phase == TouchPhase.Moved)
				{
					float diffy = Input.touches[0].deltaPosition.y;
					t.m_scroll.y += diffy;
				}
			}
			return true;
		}
		
		public  override bool Exit(LoginData t)
		{
			return false;
		}
	}
	
	public class INPUT:State<LoginData>
	{
		public static INPUT Instance =  new INPUT();
		
		public  override bool Enter(LoginData t)
		{
			return false;
		}
		
		public  override bool Execute(LoginData t)
		{ 
			return true;
		}
		
		public  override bool Exit(LoginData t)
		{
			return false;
		}
	}
	
	public class DEL:State<LoginData>
	{
		public static DEL Instance =  new DEL();
		
		public  override bool Enter(LoginData t)
		{
			return false;
		}
		
		public  override bool Execute(LoginData t)
		{ 
			return true;
		}
		
		public  override bool Exit(LoginData t)
		{
			return false;
		}
	}
}
