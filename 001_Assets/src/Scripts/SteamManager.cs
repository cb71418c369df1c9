using UnityEngine;
using Steamworks;

// classe qui gere Steam (succes, langue); R la trouve sur le GameObject "SteamManager"
public class SteamManager : MonoBehaviour
{
	private bool initialized;

	// Init Steam (false si le client Steam ne tourne pas)
	public void Init()
	{
		initialized = SteamAPI.Init();
	}

	void Update()
	{
		if (initialized)
			SteamAPI.RunCallbacks();
	}

	// ferme Steam avant de quitter ou de relancer
	public void Stop()
	{
		if (initialized)
		{
			SteamAPI.Shutdown();
			initialized = false;
		}
	}

	// debloque un succes
	public void UnlockAchievement(string nameAchievement)
	{
		if (!initialized)
			return;

		SteamUserStats.SetAchievement(nameAchievement);
		SteamUserStats.StoreStats();
	}

	// retourne la langue du jeu dans Steam ("english", "french", "schinese"...), "english" sans Steam
	public string GetSteamLanguage()
	{
		if (!initialized)
			return "english";

		return SteamApps.GetCurrentGameLanguage();
	}
}
