/*
 * Orders cards by ascending _index for sorting; equal indexes compare as 0.
 */
using System.Collections;
using System.Collections.Generic;

public class CompareAppearCardIndex : IComparer<CCard>
{
    public int Compare(CCard a, CCard b)
    {
		if (a._index > b._index)

		{
			return 1;
		}
		else if (a._index < b._index)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
}
