/*
 * Declares an empty Unity component with no fields or behaviour.
 */
using UnityEngine;
using System.Text.RegularExpressions; //使用正则表达式需添加的命名空间

public class OverlayWebView : MonoBehaviour {

}
