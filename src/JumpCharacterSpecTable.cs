using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 캐릭터 스펙 테이블. Rows from Resources "JumpCharacterSpec" (balance 0) or
/// "JumpCharacterSpec_n": SpecNo,SpecName,GoldPrice,AOSProductKey.
/// </summary>
public class JumpCharacterSpecTable
{
	#region static

	private static JumpCharacterSpecTable sInstance = null;

	public static JumpCharacterSpecTable get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new JumpCharacterSpecTable();
			}
			return sInstance;
		}
	}

	#endregion

	/// <summary>
	/// 스펙 리스트 (spec no 순)
	/// </summary>
	public List<JumpCharacterSpec> aSpecList { get; private set; }

	private JumpCharacterSpecTable()
	{
		LoadBalance(0);
	}

	/// <summary>
	/// 밸런스 로드. Every load makes new spec objects.
	/// </summary>
	public void LoadBalance(int pBalanceNo)
	{
		string lPath = (pBalanceNo == 0) ? "JumpCharacterSpec" : "JumpCharacterSpec_" + pBalanceNo;
		TextAsset lTextAsset = Resources.Load<TextAsset>(lPath);

		aSpecList = new List<JumpCharacterSpec>();

		string[] lLines = lTextAsset.text.Split('\n');
		// The first line is the header.
		for (int lIdx = 1; lIdx < lLines.Length; lIdx++)
		{
			string lLine = lLines[lIdx].Trim();
			if (lLine.Length == 0)
			{
				continue;
			}

			string[] lColumns = lLine.Split(',');
			aSpecList.Add(new JumpCharacterSpec(int.Parse(lColumns[0]), lColumns[1], int.Parse(lColumns[2]), lColumns[3]));
		}

		aSpecList.Sort((JumpCharacterSpec pA, JumpCharacterSpec pB) => pA.aSpecNo.CompareTo(pB.aSpecNo));
	}

	/// <summary>
	/// 이름으로 찾기. Logs an error when absent.
	/// </summary>
	public JumpCharacterSpec FindSpec(string pSpecName)
	{
		JumpCharacterSpec lSpec = TryFindSpec(pSpecName);
		if (lSpec == null)
		{
			Logger.LogError("JumpCharacterSpec not found - " + pSpecName);
		}
		return lSpec;
	}

	public JumpCharacterSpec FindSpec(int pSpecNo)
	{
		return aSpecList.Find((JumpCharacterSpec pSpec) => pSpec.aSpecNo == pSpecNo);
	}

	public JumpCharacterSpec TryFindSpec(string pSpecName)
	{
		return aSpecList.Find((JumpCharacterSpec pSpec) => pSpec.aSpecName == pSpecName);
	}

	public JumpCharacterSpec FindSpecByAOSStoreId(string pStoreProductId)
	{
		return aSpecList.Find((JumpCharacterSpec pSpec) => !string.IsNullOrEmpty(pSpec.aAOSProductKey) && pSpec.aAOSProductKey == pStoreProductId);
	}

	public JumpCharacterSpec GetJumpCharacterSpec(string pStoreProductId)
	{
		return FindSpecByAOSStoreId(pStoreProductId);
	}
}
