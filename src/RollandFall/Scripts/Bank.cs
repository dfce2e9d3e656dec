/*
 * Keeps an integer balance under the "_Bank" pref, starting at 0.
 */
using UnityEngine;

public class Bank {
	public void Deposit(int amount){
		PlayerPrefs.SetInt("_Bank", GetBalance() + amount);
	}

	public int GetBalance(){
		return PlayerPrefs.GetInt("_Bank", 0);
	}
}
