/*
 * Generic array helpers: a backward search that returns -1 when absent, and append and insert that
 * copy into a one-longer array and replace the caller's reference via ref.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ArrayUtils {
	public static int LastIndexOf<T>(T[] inArray, T match) {
		for (int i = inArray.Length - 1; i >= 0; i--) {
			if (EqualityComparer<T>.Default.Equals(inArray[i],match))
				return i;
		}
		return -1;
	}
	
	public static void Append<T>(ref T[] inArray, T inValue) {
		var tempArray = new T[inArray.Length+1];
		for (uint i = 0; i < inArray.Length; i++){
			tempArray[i] = inArray[i];
		}
		tempArray[inArray.Length] = inValue;
		inArray = tempArray;
	}
	
	public static void Insert<T>(ref T[] inArray, int index, T inValue) {
		var tempArray = new T[inArray.Length+1];
		var indexer = 0;
		for (uint i = 0; i <= inArray.Length; i++) {
			// An index equal to the length appends; a larger index leaves the last slot default.
			if (i == index) {
				tempArray[i+indexer] = inValue;
				indexer++;
			}
			if (i < inArray.Length)
				tempArray[i+indexer] = inArray[i];
		}
		
		inArray = tempArray;
	}
}
