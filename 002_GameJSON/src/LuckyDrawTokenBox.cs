/*
 * Shows a token count by writing the given number as text into tokenNum_TC; Init does nothing.
 */
using UnityEngine;

public class LuckyDrawTokenBox : iMonoBehaviour
{
    public GameObject container_GO;
    public TextContent tokenNum_TC;

    public void Init()
    {
    }

    public void Setup(int tokenNum)
    {
        tokenNum_TC.Text = tokenNum.ToString();
    }
}
