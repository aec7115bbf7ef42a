/*
 * Shuffles a list in place with a Fisher–Yates pass, swapping each position i with a random index
 * from i to the end.
 */
using System.Collections.Generic;

public static class ListExtension {

    // random shuffle
    public static void Shuffle<TSource>(this List<TSource> list) 
	{ 
		System.Random rng = new System.Random(); 
		int n = list.Count; 
		for (int i = 0; i < n; i++)
		{ 
			TSource item = list[i]; 
			int index = rng.Next(i, n); 
			list[i] = list[index]; 
			list[index] = item; 
		} 
	}
}
