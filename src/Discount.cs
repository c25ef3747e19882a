/*
 * Get returns 5 for any name, and the argument is not read.
 */
using UnityEngine;

public class Discount : MonoBehaviour {
	
	public static int Get(string cName){
		return 5;
	}
}
