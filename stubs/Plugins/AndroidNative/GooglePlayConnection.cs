// Stand-in for Android Native's Google Play sign-in (GooglePlayConnection, GPConnectionState, GooglePlayConnectionResult, GP_ConnectionResultCode).
// Connect always succeeds on the next frame: the state goes to connecting, then connected, and the connection result event fires with SUCCESS.
using System;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public enum GP_ConnectionResultCode { SUCCESS = 0 }

public class GooglePlayConnectionResult
{
	public GooglePlayConnectionResult(GP_ConnectionResultCode code) { this.code = code; }
	public GP_ConnectionResultCode code;
	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action<GPConnectionState> ActionConnectionStateChanged;

	GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
	public static GPConnectionState State { get { return Instance.state; } }

	public void Connect()
	{
		if (state == GPConnectionState.STATE_CONNECTING) return; // the pending connect answers
		SetState(state == GPConnectionState.STATE_CONNECTED ? state : GPConnectionState.STATE_CONNECTING);
		Later(() =>
		{
			SetState(GPConnectionState.STATE_CONNECTED);
			Debug.Log("GooglePlayConnection: connected as " + GooglePlayManager.Instance.player.name);
			if (ActionConnectionResultReceived != null) ActionConnectionResultReceived(new GooglePlayConnectionResult(GP_ConnectionResultCode.SUCCESS));
		});
	}

	void SetState(GPConnectionState s)
	{
		if (s == state) return;
		state = s;
		if (ActionConnectionStateChanged != null) ActionConnectionStateChanged(s);
	}
}
