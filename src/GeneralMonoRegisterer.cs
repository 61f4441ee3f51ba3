/*
 * Stores a MonoBehaviour and a method name. When both are set, Communicate schedules that method
 * through Invoke with zero delay.
 */
using UnityEngine;

[System.Serializable]
public class GeneralMonoRegisterer {

public MonoBehaviour target;
public string message;

public GeneralMonoRegisterer(){
}

public GeneralMonoRegisterer(MonoBehaviour tgt, string msg){
target = tgt;
message = msg;
}

public void Communicate(){
if (target!=null && message!=null){
target.Invoke(message,0);
}
}

}
