/*
 * Orders PRODUCT_INFO items by ascending _price, so a sort using it puts the cheapest product
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class ComparePrice : IComparer<PRODUCT_INFO>
{
    public int Compare(PRODUCT_INFO a, PRODUCT_INFO b)
    {
        if (a._price > b._price)
            return 1;
        if (a._price < b._price)
            return -1;
        return 0;
    }
}
