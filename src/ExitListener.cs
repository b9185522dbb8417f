/*
 * A Java-side exit callback: onExit forwards to MagicSdk.Exit, and no only logs.
 */
using UnityEngine;

public class ExitListener : AndroidJavaProxy {

	public ExitListener() : base("com.magic.lib.ExitListener") {}  
	
	public void onExit() {  
		MagicSingleton<MagicSdk>.Instance.Exit();
	}
	
	public void no() {  
		Debug.Log("ExitListener no");
	}  

}
