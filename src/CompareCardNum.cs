/*
 * Orders cards by ascending _cardNum for sorting; equal numbers compare as 0.
 */
using System.Collections;
using System.Collections.Generic;

public class CompareCardNum : IComparer<CCard>
{
    public int Compare(CCard a, CCard b)
    {
		if (a._cardNum > b._cardNum)

		{
			return 1;
		}
		else if (a._cardNum < b._cardNum)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
}
