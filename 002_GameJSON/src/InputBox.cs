/*
 * Shows a tappable text field that opens the device's on-screen keyboard and mirrors the typed
 * text into a TextMesh. Setup wires taps to _OpenKeyboard and places two masks at the field's left
 * and right edges. Update then polls the open keyboard each frame, runs its text through updateTM
 * to strip, cap and filter it, and calls _CloseKeyboard once the keyboard reports done. Closing
 * publishes the final string to DialogBuilder.inputString and the close callback.
 */
using UnityEngine;
using System;

public class InputBox : MonoBehaviour
{
    /// <summary>
    /// Non-null only between _OpenKeyboard and _CloseKeyboard; Update polls it only while set.
    /// </summary>
    private TouchScreenKeyboard keyboard;
    public string str = string.Empty;
    /// <summary>
    /// Shared by every InputBox; updateTM works with a budget of twice this, 16 by default, where
    /// letters and digits cost 1 and other characters cost 2.
    /// </summary>
    public static int MAXLENGTH = 8;
    public TextContent text_TC;
    public Material TextMaterial;

    //event detect area
    public Button detectArea;
    public Button wholeScreen;

    public static bool checkUnityTouchEvent;
    public BoxCollider colliderOfInputBox;
    /// <summary>
    /// Captured in Setup only when a collider is assigned; otherwise it keeps a zero size, so
    /// updateTM treats any measured text width as too wide.
    /// </summary>
    private Bounds _boundsOfInputBoxCollider;
    public tk2dUIMask tk2dUIMaskLeft;
    public tk2dUIMask tk2dUIMaskRight;

    private bool firstTouch = true;

    private System.Action onOpen;
    private System.Action<string> onClose;

    public static bool isNumberPad;
    private static Action fbw;

    // ----------------------------------------------------------------------------------------- //
    // Public Methods 
    // ----------------------------------------------------------------------------------------- //
    public void Setup(string defaultString = "", System.Action openAct = null, System.Action<string> closeAct = null)
    {
        text_TC.textmesh.text = defaultString;
        if (TextMaterial != null)
        {
            text_TC.textmesh_Renderer.sharedMaterial = TextMaterial;
        }

        checkUnityTouchEvent = false;

        //Setup InputBox's Tap event
        detectArea.onTap += () =>
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        };
        detectArea.onTap += _OpenKeyboard;

        wholeScreen.gameObject.SetActive(false);

        if (openAct != null)
        {
            this.onOpen = openAct;
        }

        if (closeAct != null)
        {
            this.onClose = closeAct;
        }

        if (colliderOfInputBox != null)
        {
            _boundsOfInputBoxCollider = colliderOfInputBox.bounds;
            // Each mask is centred on one vertical edge of the collider, 1000 units wide and as
            // tall as the field, so the pair covers the area beyond the field's sides.
            tk2dUIMaskLeft.gameObject.transform.position = new Vector3(_boundsOfInputBoxCollider.center.x - _boundsOfInputBoxCollider.size.x / 2, _boundsOfInputBoxCollider.center.y, _boundsOfInputBoxCollider.center.z);
            tk2dUIMaskRight.gameObject.transform.position = new Vector3(_boundsOfInputBoxCollider.center.x + _boundsOfInputBoxCollider.size.x / 2, _boundsOfInputBoxCollider.center.y, _boundsOfInputBoxCollider.center.z);
            tk2dUIMaskLeft.size = new Vector2(1000, _boundsOfInputBoxCollider.size.y);
            tk2dUIMaskRight.size = new Vector2(1000, _boundsOfInputBoxCollider.size.y);
            tk2dUIMaskLeft.depth = 60f;
            tk2dUIMaskRight.depth = 60f;

            tk2dUIMaskLeft.Build();
            tk2dUIMaskRight.Build();

            Watchdog.Log("InputBox.cs :: tk2dUIMaskLeft position = " + tk2dUIMaskLeft.gameObject.transform.position.ToString() + " tk2dUIMaskLeft size = " + tk2dUIMaskLeft.size.ToString());
        }        
    }

    void Update()
    {
        if (keyboard != null)
        {
            // The raw keyboard text is re-read every frame, so filtering is reapplied each time
            // and never written back into the keyboard.
            str = keyboard.text;

            if (str.Length > 0)
            {
                updateTM();
            }
            else
            {
                text_TC.textmesh.text = string.Empty;
            }

            if (keyboard.done)
            {
                _CloseKeyboard();
            }
        }
    }

    public void updateTM()
    {
        int MaxLength = MAXLENGTH * 2;
        int newStrCount = 0;

        if(str.Contains("\n"))
        {
            str = str.Replace("\n", string.Empty);
        }

        //parsing
        str = str.Trim();  //remove blanks

        //remove overflow
        if (str.Length > MaxLength)
        {
            str = str.Remove(MaxLength, str.Length - MaxLength);
        }

        char[] strOrg = str.ToCharArray();
        // Filled by the same index as strOrg, so skipped slots stay '\0' in this array and are
        // dropped when a string is built from it.
        char[] strNew = new char[MaxLength];

        //remove illegal input
        float strNewLength = 0;
        CharacterInfo cInfo = new CharacterInfo();
        for (int i = 0; i < strOrg.Length; i++)
        {
            // Checked before the current character is counted, so str is rebuilt once a later
            // character, or the check after this loop, sees the budget already exceeded.
            if (newStrCount > MaxLength)
            {
                str = new string(strNew).Replace("\0", string.Empty);
                break;
            }

            //verify Number and English char
            
            if ('0' <= strOrg[i] && strOrg[i] <= '9') //number
            {
                strNew[i] = strOrg[i];
                newStrCount++;  //半型寬度算1個
            }
            else if ('a' <= strOrg[i] && strOrg[i] <= 'z') //lower case English
            {
                strNew[i] = strOrg[i];
                newStrCount++;  //半型寬度算1個
            }
            else if ('A' <= strOrg[i] && strOrg[i] <= 'Z')  //upper case  English
            {
                strNew[i] = strOrg[i];
                newStrCount++;  //半型寬度算1個
            }
            else //other visible characters
            {
                // Wide characters are counted even when not stored. With nine CJK characters, the
                // first eight bring the count to 16 and are kept, the ninth makes it 18 and is
                // dropped, and the check after the loop rebuilds str from the eight.
                newStrCount += 2;  //全型寬度算2個
                if (newStrCount <= MaxLength)
                {
                    strNew[i] = strOrg[i];
                }
            }

            //判斷虛擬字串長度
            text_TC.textmesh.font.GetCharacterInfo(strOrg[i], out cInfo, text_TC.textmesh.fontSize, FontStyle.Normal);
            strNewLength += cInfo.width * text_TC.textmesh.characterSize / 10.0f;

            // The running width includes characters dropped above. Once it passes the collider
            // width, the text is shifted left by half the excess. It is never moved back here when
            // the text gets shorter.
            if (strNewLength > _boundsOfInputBoxCollider.size.x)
            {
                text_TC.textmesh.gameObject.transform.localPosition = new Vector3(-(strNewLength - _boundsOfInputBoxCollider.size.x) / 2, text_TC.gameObject.transform.localPosition.y, text_TC.gameObject.transform.localPosition.z);
            }
        }

        // Without an overflow, str keeps its trimmed and truncated form and strNew is not used.
        if (newStrCount > MaxLength)
        {
            str = new string(strNew).Replace("\0", string.Empty);
        }

        //remove emoji
        str = Common.RegexReplaceEmoji(str);

        text_TC.textmesh.text = str;
    }

    // ----------------------------------------------------------------------------------------- //
    // Private Methods 
    // ----------------------------------------------------------------------------------------- //
    void MoveWholeScreenCollider()
    {
        if (MenuLayer.dialogLayer_T != null)
        {
            // Places the full-screen button 250 units lower in z than the dialog layer, or far off
            // screen when there is no dialog layer.
            wholeScreen.gameObject.transform.position = MenuLayer.dialogLayer_T.position + new Vector3(0, 0, -250);
            wholeScreen.gameObject.transform.localScale = Vector3.one;
        }
        else
        {
            wholeScreen.gameObject.transform.position = new Vector3(-10000, -10000, -9750);
            wholeScreen.gameObject.transform.localScale = Vector3.one;
        }
    }

    void _OpenKeyboard()
    {
        //show TouchScreenKeyboard, save old text

        if (isNumberPad)
        {
            // Opens prefilled with the text currently shown, so editing continues from the
            // displayed value.
            keyboard = TouchScreenKeyboard.Open((text_TC.textmesh.text.Equals(string.Empty)) ? string.Empty : text_TC.textmesh.text, TouchScreenKeyboardType.PhonePad);
        }
        else
        {
            keyboard = TouchScreenKeyboard.Open((text_TC.textmesh.text.Equals(string.Empty)) ? string.Empty : text_TC.textmesh.text);
        }
        firstTouch = true;
        if (onOpen != null)
        {
            onOpen();
        }
    }

    void _CloseKeyboard()
    {
        if (keyboard != null)
        {
            // Nulling keyboard stops Update from polling, so closing runs once per open even
            // though done stays true.
            keyboard.active = false;
            keyboard = null;
        }
        firstTouch = true;
        // str holds the last filtered text from Update. It is stored in the shared
        // DialogBuilder.inputString before the close callback receives the same value.
        DialogBuilder.inputString = str;
        if (onClose != null)
        {
            onClose(str);
        }
    }
}
