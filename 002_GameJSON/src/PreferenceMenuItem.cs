/*
 * Builds a tree of menu entries from config MenuItem data. Each constructor copies one item's
 * fields and recursively wraps its child items, and each child keeps a reference back to the entry
 * that created it.
 */
using System.Collections.Generic;
using static GameJSON.Config;

public class PreferenceMenuItem
{
    public enum Type
    {
        SUB_MENU = 0,
        URL = 1,
        WEBVIEW = 2
    }

    public string name;
    public string url;
    public bool useWebview;
    public PreferenceMenuItem parent;

    public List<PreferenceMenuItem> subMenu = new List<PreferenceMenuItem>();

    public PreferenceMenuItem( MenuItem item )
    {
        this.name = item.name;
        this.url = item.url;
        this.useWebview = item.useWebview;

        _SetSubMenu( item.subMenu );
    }

    public PreferenceMenuItem( MenuItem item, PreferenceMenuItem parent ) : this( item ) {
        this.parent = parent;
    }

    public Type type
    {
        get
        {
            // Having children makes an entry a submenu even if it also has a url or useWebview
            // set; otherwise useWebview picks WEBVIEW over URL.
            if ( subMenu != null && subMenu.Count > 0 )
                return Type.SUB_MENU;

            if ( useWebview )
                return Type.WEBVIEW;

            return Type.URL;
        }
    }

    private void _SetSubMenu( List<MenuItem> items )
    {
        // Clearing first makes a repeat call replace the children instead of appending to them;
        // null or empty input leaves the list empty.
        subMenu.Clear();

        if ( items == null || items.Count == 0 )
            return;


        // The recursion descends the whole tree, and each child receives this entry as its parent.
        foreach ( var item in items )
            subMenu.Add( new PreferenceMenuItem( item, this ) );
    }
}
