/*
 * Holds one emoji's id and sprite name, plus static tables that map ids to sprites and list the
 * default nine-emoji selection. The grid button calls the stored init callback after it binds the
 * emoji.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class Emoji {
    /// <summary>
    /// The sprite numbers do not follow id order, so lookups must go through this table.
    /// </summary>
    public static Dictionary<int, string> emojiIdMatchSpriteName = new Dictionary<int, string>() {
        {0, "emoji_03"},
        {1, "emoji_01"},
        {2, "emoji_02"},
        {3, "emoji_05"},
        {4, "emoji_04"},
        {5, "emoji_09"},
        {6, "emoji_07"},
        {7, "emoji_08"},
        {8, "emoji_06"},
        {9, "emoji_10"},
        {10, "emoji_11" },
        {11, "emoji_12" },
        {12, "emoji_13" },
        {13, "emoji_14" }
    };
    public static int maxEmojiID = 14;
    public static int maxSelectedEmoji = 9;
    /// <summary>
    /// Holds the same ids in the same order as presetEmojiID, as comma-separated text.
    /// </summary>
    public static string defaultEmojiSetting = "5,2,1,3,4,0,11,8,13";
    public static int[] presetEmojiID = new int[]{5, 2, 1, 3, 4, 0, 11, 8, 13};

    public bool isUnlock;
    public bool used;
    public int id;
    public string spriteName;
    public Action<Emoji, EmojiButton> initAction;

    public Emoji (int id) {
        this.id = id;
        // An id missing from the table throws KeyNotFoundException.
        spriteName = emojiIdMatchSpriteName[id];
    }

    public Emoji(int id, string spriteName) {
        this.id = id;
        this.spriteName = spriteName;
    }

    public void SetInitAction(Action<Emoji, EmojiButton> action) {
        initAction = action;
    }
}
