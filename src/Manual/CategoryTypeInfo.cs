/*
 * Keeps the main category list and reloads each entry, read as a Category, skipping null entries
 * so an empty slot never throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Manual
{
    public class CategoryTypeInfo
    {
        //카테고리 info는 메인 카테고리 리스트만 가지고 있다
        public List<MainCategory> list = new List<MainCategory>();

        public void Reload()
        {
            foreach (Category instance in list)
            {
                if (instance != null)
                {
                    instance.Reload();
                }
            }
        }
    }
}
