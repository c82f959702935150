using UnityEngine;

/// Local pushes the game schedules (ids of AdbrixManager.SetClientPush).
public enum ClientPushEventIDs
{
	BAITMATMIX,
	CONTEST_START,
	CONTEST_END,
	SPECIALSHOP_REFRESH,
	GOTCHA_FREE,
}

/// Analytics and local pushes (Adbrix). No analytics or push service runs here: calls are logged.
public class AdbrixManager : SingletonMonoBehaviour<AdbrixManager>
{
	bool pushEnabled = true;

	public void Init()
	{
		Debug.Log("Adbrix: init");
	}

	public void NewUserSession(string step)
	{
		Debug.Log("Adbrix: new user session " + step);
	}

	public void Retention(string activity, string subActivity)
	{
		Debug.Log("Adbrix: retention " + activity + " " + subActivity);
	}

	public void InAppPurchasing(int goodsID, string productID, double price)
	{
		Debug.Log("Adbrix: purchase " + goodsID + " " + productID + " " + price);
	}

	public void SetClientPush(long time, string message, ClientPushEventIDs id, bool replace = true)
	{
		if (pushEnabled)
			Debug.Log("Adbrix: push " + id + " at " + time + ": " + message);
	}

	public void ClearClientPush(ClientPushEventIDs id)
	{
		Debug.Log("Adbrix: clear push " + id);
	}

	public void EnablePush(bool enable)
	{
		pushEnabled = enable;
	}
}
