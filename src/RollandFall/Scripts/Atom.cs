/*
 * Marks a collectible atom with its kind, its score value and whether it has been picked up.
 */
using UnityEngine;

public enum AtomType {Normal, Special}

public class Atom : MonoBehaviour {
	public bool collected;
	public int value;
	public AtomType type;

	public AtomType GetAtomType(){
		return this.type;
	}
}
