/*
 * Client configuration: patch and API URLs, service ids, integer switches such as showFacebook and
 * check_root_device, sampling percentages, and a menu tree. Some fields have defaults that stand
 * whenever nothing assigns them: both sample percentages are 100, ac_count is 30, push_after_stage
 * is 5 and isUseLocalTranslation is true.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameJSON
{
    public class Config
    {
        public string patch_url_android;
        public string api_url;
        public string analytics_id;
        public string dfp_id;
        public string dfp_android_low;
        public string dfp_android_high;
        /// <summary>
        /// These switches are typed int rather than bool, so nothing in their type limits them to 0
        /// and 1.
        /// </summary>
        public int showFacebook;
        public int showTwitter;
        public int showWeibo;
        public int showEmail;
        public int showFeedPublish;
        public int showOpenGraph;
        public int enableAutoOpenGraph;
        public string support_url;
        /// <summary>
        /// The value is a percentage, so the default 100f means one hundred percent.
        /// </summary>
        public float sample_percentage = 100f;
        public string[] acsi;
        public int ac_count = 30;
        public int ac_control;
        public int ac_setting;
        public int self_check;
        public int metaps_tracking;
        public int enable_vpon;
        public int check_root_device;
        public int check_simulator;
        public int push_after_stage = 5;
        /// <summary>
        /// These per-platform lists of patch URLs sit alongside the single patch_url_android string
        /// declared above.
        /// </summary>
        public string[] patch_url_ios_list;
        public string[] patch_url_android_list;
        public string photon_app_id = string.Empty;
        public List<MenuItem> menuItems;
        public bool isUseLocalTranslation = true;
        public string[] fb_app_event_blacklist;
        public float fb_app_event_sample_percentage = 100f;
        public string appsflyer_id = string.Empty;
        public string flurry_id = string.Empty;

        /// <summary>
        /// MenuItem is recursive: subMenu holds further MenuItem entries, so menuItems can form a
        /// tree of any depth. A null subMenu means an item has no children.
        /// </summary>
        public class MenuItem
        {
            public string name;
            public string url;
            public bool useWebview;
            public List<MenuItem> subMenu;
        }
    }
}
