/*
 * Draws a static credits panel inside a window whose size and button metrics the caller passes to
 * the OnGUIFunc override. The text is chosen by GameData.Language and drawn as one centered label
 * with a yellow tint.
 */
using UnityEngine;

public class AboutData : HelpData
{
    
    // Use this for initialization	
    
    void Start () 
    {
		
	}
	
	// Update is called once per frame
	
    void Update () {
		
	}
    
    /// <summary>
    /// Stores the owning object in the inherited m_Parent field.
    /// </summary>
    public virtual void Ini(GameObject parent)
    {
        m_Parent = parent;
    }

    public override void OnGUIFunc(float wndwidth, float wndheight, float butWidth, float butHeight, float uiscale)
    {
        GUI.color = new Color(1f, 1f, 0.5f);
        string content=string.Empty;
		
	// Only language values 0 and 1 have text. Any other value leaves content empty, and an empty
	// label is drawn.
	if (GameData.Language == 0){
            content = "出品人 - Sam Carter\n制作人/程序 - Lee Morgan\n策划 - Pat Reed\n美术总监 - Chris Lane\n原画/2D - Jo Park,Max Hill,Kim Ford,Ash Gray\n动画 - Dana West\n模型/贴图 - Robin Fox,Terry Cole,Jamie Stone,Casey Brook,\nDrew Hart,Quinn Marsh,Jordan Page\nQA - Taylor Voss , 特别感谢 - Morgan Blake\n音乐 - Free Royalty Free Music by music.example,\ncomposer.example\n\nEmail - info@studio.example\n请关注我们的新浪微博\"示例工作室\"";
            
		} else if (GameData.Language == 1){
			content = "Special Advisor - Sam Carter\nProducer/Programmer - Lee Morgan\nGame Designer - Pat Reed\nChief Artist - Chris Lane\nConcept/2D - Jo Park, Max Hill, Kim Ford, Ash Gray\nAnimation - Dana West\n3D Artists - Robin Fox, Terry Cole, Jamie Stone, Casey Brook,\nDrew Hart, Quinn Marsh, Jordan Page\nQA - Taylor Voss, Special Thanks - Morgan Blake\nMusic - Free Royalty Free Music by music.example,\ncomposer.example\n\nEmail - info@studio.example";
		}	
        
		GUI.Label( new Rect(0, 10, wndwidth,  wndheight), content, "MidAlignLabel" );
        // Resets the tint to white so that GUI drawn after this call is not tinted yellow.
        GUI.color = new Color(1f, 1f, 1f);
    }

}
