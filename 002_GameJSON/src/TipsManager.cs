/*
 * Holds one shared set of tips with cumulative weights and picks one at random in proportion to
 * its weight. SimpleLocale calls Reset and then AddTips while loading the locale.
 */
using static Core;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TipsManager
{
    //tips 讀取邏輯
    public static TipsManager _instance;
    public int totalWeight;
    private int weight;

    // The tip with ## + weight will get insert into the weights variable
    public List<int> weights = new List<int>();
    public List<string> tips = new List<string>();
    private string[] separator = new string[1] { "##" };

    public TipsManager()
	{
        
    }

    public static TipsManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TipsManager();
        }
        return _instance;
    }

    //依權重隨機取得Tips
    public string GetTips()
    {
        // The value lands in 1..totalWeight. With totals 3 and 8, a value of 4 first fits under 8
        // and returns the second tip.
        var ranIndex = UnityEngine.Random.Range(0, totalWeight) + 1;
        if (tips != null)
        {
            for (int i = 0; i < weights.Count; ++i)
            {
                if (ranIndex <= weights[i])
                {
                    return tips[i];
                }
            }
            if (tips.Count > 0)
            {
                return tips[0];
            }
        }

        // With no tips loaded, the method falls back to a random localized key chosen by user
        // level. Int Random.Range excludes its upper bound.
        Debug.LogWarning("[TipsManager] Tips list is Empty!");
		if(Game.runtimeData.user.level <= 50){
            return Locale.t("TIP_50_" + UnityEngine.Random.Range(1, Core.Config.MAX_50LV_TIPS_INDEX));
        }
		return Locale.t("TIP_" + UnityEngine.Random.Range(1, Core.Config.MAX_TIPS_INDEX));
    }

    private void _AddTipList(int weight, string msg)
    {
        weights.Add(weight);
        tips.Add(msg);
    }
    public void AddTips(string key, string msg)
    {
        // The message must look like "text##weight". Entries without exactly one separator, with a
        // non-numeric weight, or with a weight of zero or less are dropped.
        var msgs = msg.Split(separator, StringSplitOptions.None);
        if (msgs.Length == 2)
        {
            weight = 0;
            if (int.TryParse(msgs[1], out weight))
            {
                if (weight > 0)
                {
                    totalWeight += weight;
                    _AddTipList(totalWeight, msgs[0]);
                }
            }
        }
    }
    public void Reset()
    {
        weights.Clear();
        tips.Clear();
        totalWeight = 0;
    }

}
