/*
 * Keeps the loaded credit sections in one lazily created shared instance. list stays null and
 * IsLoaded stays false until Init stores the sections, so screens can check whether loading has
 * already happened.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Credit {
    public class CreditManager
    {
        private static CreditManager _instance = null;
        public string LastText=string.Empty;
        public List<CreditSection> list = null;
        bool isLoaded = false;
        public static CreditManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CreditManager();
                }
                return _instance;
            }
        }

        public bool IsLoaded { get { return isLoaded; }}

        public void Init(List<CreditSection>c)
        {
            isLoaded = true;
            list = c;
        }
    }
}
