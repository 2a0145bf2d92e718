/*
 * Keeps the game's persistent state in a singleton: purchase flags, general progress and settings,
 * and a 15-entry high-score table. Each part is serialized to JSON, encrypted with Rijndael in ECB
 * mode, Base64-encoded and written to its own text file under the persistent data folder. Loading
 * reverses these steps and rebuilds defaults when a file is missing. Static members reach the
 * state through Instance. Changes to GeneralData or the high scores persist only when the matching
 * Save method is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using Newtonsoft.Json;

public class SaveDataManager
{
	GeneralData m_generalData;

	List<HighscoreData> m_highscoreData;

	PurchaseData m_purchaseData;

	public static readonly bool DEMO_MODE = false;

	public static GeneralData GeneralData {
		get { return Instance.m_generalData; }
	}

	public static void SaveGeneralData ()
	{
		SaveJSONText (JsonConvert.SerializeObject (Instance.m_generalData), "GeneralData");
	}

	public static void LoadGeneralData ()
	{
		string data = LoadJSONText ("GeneralData");
		if (data == null) {
			ResetGeneralData ();
			SaveGeneralData ();
		} else {
			Instance.m_generalData = JsonConvert.DeserializeObject<GeneralData> (data);
		}
	}

     public static void ResetGeneralData () {
		Instance.m_generalData = new GeneralData ();
		Instance.m_generalData.WeaponStatus = new List<bool> ();
		Instance.m_generalData.RakyanStatus = new List<bool> ();
		Instance.m_generalData.PediaStatus = new List<bool> ();
		// Default unlock lists hold 5 weapons, 4 Rakyan and 26 Pedia flags, with the first weapon,
		// the first Rakyan and the first three Pedia flags set.
		for (int i = 0; i < 5; i++)
			Instance.m_generalData.WeaponStatus.Add (false);
		for (int i = 0; i < 4; i++)
			Instance.m_generalData.RakyanStatus.Add (false);
		for (int i = 0; i < 26; i++)
			Instance.m_generalData.PediaStatus.Add (false);
		Instance.m_generalData.WeaponStatus [0] = true;
		Instance.m_generalData.RakyanStatus [0] = true;
		Instance.m_generalData.PediaStatus [0] = true;
		Instance.m_generalData.PediaStatus [1] = true;
		Instance.m_generalData.PediaStatus [2] = true;

		// Purchases change the starting continues: ContinueUnlimitedBought sets 99, and
		// Continue10Bought adds 10 to the default 1, giving 11.
		if (Instance.m_purchaseData.ContinueUnlimitedBought) {
			Instance.m_generalData.CurrentContinue = 99;
		} else if (Instance.m_purchaseData.Continue10Bought) {
			Instance.m_generalData.CurrentContinue += 10;
		}

		SaveGeneralData ();
	}

	public static void ResetGameProgress ()
	{
		GeneralData.CurrentStage = 1;
		GeneralData.CurrentLife = 3;
		GeneralData.CurrentContinue = 1;
		GeneralData.ContinueUsed = 0;
		GeneralData.IsSpecialUsed = false;
		GeneralData.CurrentScore = 0;
		GeneralData.CurrentBaseScoreForLifeBonus = 0;
		GeneralData.IsAlreadyGotFirstLifeBonus = false;
		GeneralData.IsAlreadyGotSecondLifeBonus = false;
		// Same purchase rule as a reset, plus one continue for each of the three FBLiked flags;
		// for example, Continue10Bought with two likes gives 1 + 10 + 2 = 13.
		if (PurchaseData.ContinueUnlimitedBought) {
			GeneralData.CurrentContinue = 99;
		} else if (PurchaseData.Continue10Bought) {
			GeneralData.CurrentContinue += 10;
		}
		if (PurchaseData.INheritageFBLiked) {
			GeneralData.CurrentContinue += 1;
		}
		if (PurchaseData.TinkerFBLiked) {
			GeneralData.CurrentContinue += 1;
		}
		if (PurchaseData.RegaliaFBLiked) {
			GeneralData.CurrentContinue += 1;
		}
		SaveGeneralData ();
	}

	public float GetWeaponUnlockedPercentage ()
	{
		int temp = 0;
		for (int i = 0; i < Instance.m_generalData.WeaponStatus.Count; i++) {
			if (Instance.m_generalData.WeaponStatus [i])
				temp++;
		}

		// Returns the fraction of true entries; for example, 1 of 5 weapons gives 0.2. An empty
		// list divides 0 by 0f and gives NaN.
		return temp / (float)Instance.m_generalData.WeaponStatus.Count;
	}

	public float GetRakyanUnlockedPercentage ()
	{
		int temp = 0;
		for (int i = 0; i < Instance.m_generalData.RakyanStatus.Count; i++) {
			if (Instance.m_generalData.RakyanStatus [i])
				temp++;
		}

		return temp / (float)Instance.m_generalData.RakyanStatus.Count;
	}

	public float GetPediaUnlockedPercentage ()
	{
		int temp = 0;
		for (int i = 0; i < Instance.m_generalData.PediaStatus.Count; i++) {
			if (Instance.m_generalData.PediaStatus [i])
				temp++;
		}

		return temp / (float)Instance.m_generalData.PediaStatus.Count;
	}

	public static void SaveHighscoreData ()
	{
		SaveJSONText (JsonConvert.SerializeObject (Instance.m_highscoreData), "HighscoreData");
	}

	public static void LoadHighscoreData ()
	{
		string data = LoadJSONText ("HighscoreData");
		if (data == null) {
			Instance.m_highscoreData = new List<HighscoreData> ();
			// Seeds 15 placeholder entries, five per difficulty, all with score 0.
			for (int i = 0; i < 15; i++) {
				Instance.m_highscoreData.Add (new HighscoreData () {Name = "NONE"
				});
			}
			SaveHighscoreData ();
		} else {
			Instance.m_highscoreData = JsonConvert.DeserializeObject<List<HighscoreData>> (data);
		}
	}

	public static void ResetHighscoreData ()
	{
		Instance.m_highscoreData.Clear ();
		for (int i = 0; i < 15; i++) {
			Instance.m_highscoreData.Add (new HighscoreData () {Name = "NONE"
			});
		}
		SaveHighscoreData ();
	}

	public static List<HighscoreData> GetHighscores (Difficulty difficulty)
	{
		List<HighscoreData> temp = new List<HighscoreData> ();

		// Each difficulty owns five consecutive slots, so a difficulty whose value is 1 reads
		// slots 5 to 9. The returned list holds the stored objects themselves, not copies.
		int mult = (int)difficulty * 5;
		int end = mult + 5;
		for (int i = mult; i < end; i++) {
			temp.Add (Instance.m_highscoreData [i]);
		}

		return temp;
	}

	public static int CheckHighscoreRank (int score)
	{
		List<HighscoreData> temp = GetHighscores (GeneralData.CurrentDifficulty);
		for (int i = 0; i < temp.Count; i++) {
			// Returns the first slot whose score is strictly lower, so a tie ranks below the
			// existing entry. For example, scores 50, 40, 30, 20, 10 and a new score of 40 give
			// rank 2. A result of -1 means the score earns no place.
			if (score > temp [i].Score) {
				return i;
			}
		}

		return -1;
	}

	public static void AddHighScore (int rank, string name, int score)
	{
		List<HighscoreData> temp = GetHighscores (GeneralData.CurrentDifficulty);
		HighscoreData newData = new HighscoreData () {
			Name = name,
			Score = score
		};

		// Shifts entries below the rank down one slot and drops the last. For example, with scores
		// 50, 40, 30, 20, 10 and a new 45 at rank 1, the slots become 50, 45, 40, 30, 20. Because
		// the objects are shared, this loop already writes into the stored table.
		for (int i = temp.Count - 1; i > rank; i--) {
			temp [i].Name = temp [i - 1].Name;
			temp [i].Score = temp [i - 1].Score;
		}

		temp [rank] = newData;

		// Copies all five values back into this difficulty's slots, including the new entry's name
		// and score. The caller must still call SaveHighscoreData to persist them.
		int mult = (int)GeneralData.CurrentDifficulty * 5;

		for (int i = 0; i < temp.Count; i++) {
			Instance.m_highscoreData [i + mult].Name = temp [i].Name;
			Instance.m_highscoreData [i + mult].Score = temp [i].Score;
		}
	}

	public static PurchaseData PurchaseData {
		get { return Instance.m_purchaseData; }
	}

	public static void SavePurchaseData ()
	{
		SaveJSONText (JsonConvert.SerializeObject (Instance.m_purchaseData), "mDat");
	}

	public static void LoadPurchaseData ()
	{
		string data = LoadJSONText ("mDat");
		string deviceID = SystemInfo.deviceUniqueIdentifier;

		if (data == null) {
			Instance.m_purchaseData = new PurchaseData ();
			Instance.m_purchaseData.UniqueID = deviceID;
			SavePurchaseData ();
		} else {
			Instance.m_purchaseData = JsonConvert.DeserializeObject<PurchaseData> (data);
			// A purchase file saved under another device identifier is discarded and replaced with
			// empty purchases for this device.
			if (Instance.m_purchaseData.UniqueID != deviceID) {
				Instance.m_purchaseData = new PurchaseData ();
				Instance.m_purchaseData.UniqueID = deviceID;
				SavePurchaseData ();
			}
		}
	}

	static SaveDataManager m_instance;

	static SaveDataManager Instance {
		get {
			if (m_instance == null)
				Instantiate ();

			return m_instance;
		}
	}

	static SaveDataManager ()
	{
			Instantiate ();

	}

	static void Instantiate ()
	{
		// The instance is assigned before loading because the loaders below read and write through
		// Instance.
		m_instance = new SaveDataManager ();

		string dirName = Application.persistentDataPath + "/Data";
		// Create Directory if it doesn't exsit
		if (!Directory.Exists (dirName)) {
			Directory.CreateDirectory (dirName);
		}
		// Purchases load first because ResetGeneralData, which runs when no general file exists,
		// reads the purchase flags.
		LoadPurchaseData ();
		LoadGeneralData ();
		LoadHighscoreData ();

		// Applies the saved mute settings to the sound manager at startup.
		RGSoundManager.GlobalMuteBGM = GeneralData.MuteBGM;
		RGSoundManager.GlobalMuteSFX = GeneralData.MuteSFX;
	}

	static string LoadJSONText (string fileName)
	{
		string dataAsJson = null;
		string persistentPath = Application.persistentDataPath + "/Data/" + fileName + ".txt";
		if (System.IO.File.Exists (persistentPath)) {
			using (StreamReader sw = File.OpenText (persistentPath)) {
				dataAsJson = sw.ReadToEnd ();
			}
		}
		// A missing file leaves the text null; Decrypt returns it unchanged, and the loaders treat
		// null as no saved data.
		return Decrypt (dataAsJson);
	}

	static void SaveJSONText (string serializedText, string fileName)
	{
		string persistentPath = Application.persistentDataPath + "/Data/" + fileName + ".txt";
		System.IO.File.WriteAllText (persistentPath, Encrypt (serializedText));
	}

	/// <summary>
	/// The ad flags live only in memory and are not written to any save file.
	/// </summary>
	public static bool InterstisialAdLoaded {
		get{ return Instance.m_interstisialAdLoaded; }
		set{ Instance.m_interstisialAdLoaded = value; }
	}

	public static bool InterstisialAdFailed {
		get{ return Instance.m_interstisialAdFailed; }
		set{ Instance.m_interstisialAdFailed = value; }
	}

	public static void OnInterstisialsLoaded ()
	{
		InterstisialAdLoaded = true;
	}

	public static void OnInterstisialsFailed ()
	{
		InterstisialAdFailed = true;
	}

	bool m_interstisialAdLoaded;
	bool m_interstisialAdFailed;

	/// <summary>
	/// Wipes high scores and general progress and saves both; purchase data is kept.
	/// </summary>
	public static void ResetData ()
	{
		ResetHighscoreData ();
		ResetGeneralData ();
	}

	static string Encrypt (string toEncrypt)
	{
		// Null and empty strings pass through unencrypted, so a missing value stays
		// distinguishable on load.
		if (string.IsNullOrEmpty (toEncrypt)) {
			return toEncrypt;
		}
		// The UTF-8 bytes of this literal form a 32-byte key, which Decrypt must match. ECB uses
		// no IV, so the same plaintext always gives the same ciphertext.
		byte[] keyArray = ASCIIEncoding.UTF8.GetBytes ("12345678901234567890123456789012");

		byte[] toEncryptArray = ASCIIEncoding.UTF8.GetBytes (toEncrypt);

		RijndaelManaged rDel = new RijndaelManaged ();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;

		ICryptoTransform cTransform = rDel.CreateEncryptor ();
		byte[] resultArray = cTransform.TransformFinalBlock (toEncryptArray, 0, toEncryptArray.Length);

		// Base64 turns the binary ciphertext into text that WriteAllText can store.
		return Convert.ToBase64String (resultArray, 0, resultArray.Length);
	}

	static string Decrypt (string toDecrypt)
	{
		if (string.IsNullOrEmpty (toDecrypt)) {
			return toDecrypt;
		}
		byte[] keyArray = ASCIIEncoding.UTF8.GetBytes ("12345678901234567890123456789012");
		// Text that is not valid Base64 throws here, and none of the loaders catches the
		// exception.
		byte[] toEncryptArray = Convert.FromBase64String (toDecrypt);

		RijndaelManaged rDel = new RijndaelManaged ();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;

		ICryptoTransform cTransform = rDel.CreateDecryptor ();
		byte[] resultArray = cTransform.TransformFinalBlock (toEncryptArray, 0, toEncryptArray.Length);

		return ASCIIEncoding.UTF8.GetString (resultArray);
	}

}

/// <summary>
/// Player settings and progress, stored as one JSON file. Field initializers supply defaults for a
/// new object, while ResetGeneralData fills the unlock lists.
/// </summary>
public class GeneralData
{
	public bool MuteBGM;
	public bool MuteSFX;
	public float Sensitivity = 2;
	public Difficulty CurrentDifficulty = Difficulty.Normal;
	public int CurrentStage = 1;
	public int CurrentLife = 3;
	public int CurrentContinue = 1;
	public int ContinueUsed;
	public WeaponType CurrentEquippedWeapon;
	public RakyanType CurrentEquippedRakyan;
	public SpellType CurrentEquippedSpell;
	public bool IsSpecialUsed;
	public int GameBeatenCounter;
	public int CurrentScore;
	public int CurrentBaseScoreForLifeBonus;
	public bool IsAlreadyGotFirstLifeBonus;
	public bool IsAlreadyGotSecondLifeBonus;
	public List<bool> WeaponStatus;
	public List<bool> RakyanStatus;
	public List<bool> PediaStatus;
	public bool IsRated;
}
