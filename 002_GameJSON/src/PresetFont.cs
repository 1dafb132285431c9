/*
 * On start, loads a font prefab from Resources for the zh, cn and ko short locales, instantiates
 * it and destroys the copy straight away, logging before and after.
 */
using System;
using OBDEZA;
using UnityEngine;

public class PresetFont : MonoBehaviour
{
    private const string PATH_ZH = "PresetFont/preset_zh";
    private const string PATH_CN = "PresetFont/preset_cn";
    private const string PATH_KO = "PresetFont/preset_ko";
    private const string PATH_EN = "PresetFont/preset_en";

    public void Start()
    {
        GameObject presetFont;
        string path = string.Empty;

        // The locale is lowercased before matching, so "ZH" also matches. "en" and any other value
        // leave path null, and nothing is loaded.
        switch (Native.SystemInformation.ShortLocale.ToLower())
        {
            case "zh": path = PATH_ZH; break;
            case "cn": path = PATH_CN; break;
            case "ko": path = PATH_KO; break;
            case "en": path = null; break;
            default:   path = null; break;
        }

        if(!string.IsNullOrEmpty(path))
        {
            presetFont = Resources.Load(path, typeof(GameObject)) as GameObject;
            Watchdog.Log("********** Start Instantiate Preset Font **********");
            // The copy is placed at 5000 on each axis, and Destroy removes it at the end of the
            // frame.
            presetFont= Instantiate(presetFont, new Vector3(5000, 5000, 5000), Quaternion.identity) as GameObject;
            Destroy(presetFont);
            Watchdog.Log("********** End Instantiate Preset Font **********");
        }
    }
}
