using System;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Encrypted settings. The decryption is not part of this program: the shipped settings hold
	/// plain values, so an encrypted one is refused.
	/// </summary>
	public static class Crypto
	{
		public static string DecryptStr(string encrypted)
		{
			throw new NotSupportedException("Encrypted settings cannot be read; give the plain value instead.");
		}
	}
}
