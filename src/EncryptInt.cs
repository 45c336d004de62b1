using System;

/// <summary>
/// Int kept XOR-masked with a key of its own, so the plain value is not in memory.
/// </summary>
public class EncryptInt
{
	private static readonly Random sRandom = new Random();

	private int mKey;

	private int mMaskedValue;

	public EncryptInt()
	{
		mKey = sRandom.Next();
		mMaskedValue = mKey;
	}

	public static explicit operator int(EncryptInt pValue)
	{
		return pValue.mMaskedValue ^ pValue.mKey;
	}

	public static explicit operator EncryptInt(int pValue)
	{
		EncryptInt lValue = new EncryptInt();
		lValue.mMaskedValue = pValue ^ lValue.mKey;
		return lValue;
	}

	public override string ToString()
	{
		return ((int)this).ToString();
	}
}
