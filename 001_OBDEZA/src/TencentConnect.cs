/*
 * Defines three login types and static login and logout methods with empty bodies.
 */
using UnityEngine;

public class TencentConnect
{
    public enum LoginType
    {
        QQ = 1,
        WeChat = 2,
        QQHall = 3,
    }

    public static void Login(LoginType type)
    {
    }

    public static void Logout()
    {
    }
}
