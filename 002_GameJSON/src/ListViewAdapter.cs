/*
 * Holds the ordered rows that ListPrefab displays, each pairing a data object with a tap action,
 * and answers its GetData, GetAction and Count queries. A row whose features string is neither
 * empty nor the NONE define is dropped when FeaturesComm.isFeaturesFiltered returns true for it.
 */
using UnityEngine;

using System.Collections.Generic;

public class ListViewAdapter
{
    List<DataWithAction> dataList;

    public class DataWithAction {
        public object data;
        public System.Action tapAction;

        public DataWithAction(object data, System.Action tapAction) {
            this.data = data;
            this.tapAction = tapAction;
        }
    }

    public ListViewAdapter() {
        dataList = new List<DataWithAction>();
    }

    /// <summary>
    /// Index -1 appends, and any index of 0 or more inserts at that position, where List.Insert
    /// throws beyond Count; an index below -1 adds nothing.
    /// </summary>
    public void Add(object data, System.Action tapAction, string features = "", int index = -1) {
        
        bool isShow = false;
        
        if( string.IsNullOrEmpty( features ) == false && string.Compare( features, FeaturesComm.NONE_FEATURES_DEFINE_STRING ) != 0 ) {
            isShow = FeaturesComm.isFeaturesFiltered( features );
        }

        if( isShow == false && index == -1 ) {
            dataList.Add(new DataWithAction(data, tapAction));
        } else if( isShow == false && index > -1 ) {
            dataList.Insert(index, new DataWithAction(data, tapAction));
        }
    }

    public void Add(object data, string features = "", int index = -1) {
        
        bool isShow = false;
        
        if( string.IsNullOrEmpty( features ) == false && string.Compare( features, FeaturesComm.NONE_FEATURES_DEFINE_STRING ) != 0 ) {
            isShow = FeaturesComm.isFeaturesFiltered( features );
        }

        if( isShow == false && index == -1 ) {
            // Rows added without an action get an empty delegate, so GetAction returns non-null
            // for them.
            dataList.Add(new DataWithAction(data, delegate { }));
        } else if( isShow == false && index > -1 ) {
            dataList.Insert(index, new DataWithAction(data, delegate { }));
        }
    }

    public object GetData(int index) {
        if (dataList == null) {
            return null;
        }

        // Rows at or past Count give null; a negative index reaches the List indexer, which
        // throws.
        if (index >= dataList.Count) {
            return null;
        }

        return dataList[index].data;
    }

    public System.Action GetAction(int index) {
        if (dataList == null) {
            return null;
        }

        if (index >= dataList.Count) {
            return null;
        }

        return dataList[index].tapAction;
    }

    public int Count {
        get {
            return dataList.Count;
        }
    }

    public void Reverse()
    {
        // Reverses the stored rows in place.
        dataList.Reverse();
    }
}
