/*
 * Generates and checks 19-character product keys of four 4-character groups, each group encoding
 * one 32-bit part: a time part, a date part with an optional expiry date, a check part and a sum
 * part. EncodeKey and IsKeyValid pad and lower-case the product ID in the same way and use the
 * same 32-character alphabet, so a change to either must be made in both. IsKeyValid decodes the
 * groups, recomputes the check and sum parts from the product ID and the decoded time and check
 * parts, and only then reads the expiry date. Sum supplies the fourth part to both methods.
 */
using System;

public class KeyBuilder
{
	/// <summary>
	/// Flag bit in the date part; IsKeyValid reads the packed expiry date only when this bit is
	/// set.
	/// </summary>
	private const uint ExpireBits = 268435456u;

	/// <summary>
	/// Selects which bits of the check part IsKeyValid compares; bits outside it may differ without
	/// failing the check.
	/// </summary>
	private const uint ExpireMask = 269426447u;

	private const uint ExpireInvMask = 253697823u;

	/// <summary>
	/// Applied to every part before it is encoded; the encoder itself reads only the low five bits
	/// of each byte.
	/// </summary>
	private const uint CharacterMask = 522133279u;

	/// <summary>
	/// Shared across calls and added to both the time and date parts, so two keys made within the
	/// same clock tick still differ.
	/// </summary>
	private static uint timeAdd = 0u;

	/// <summary>
	/// Invalid also covers keys that decode but fail the check or sum comparison; Expired is
	/// returned only after both pass.
	/// </summary>
	public enum ValidateResult
	{
		Invalid,
		Valid,
		Expired
	}

	/// <summary>
	/// Pass DateTime.MinValue or DateTime.MaxValue as expireDate for a key with no expiry, since
	/// only dates strictly between them set the expiry flag.
	/// </summary>
	public static string EncodeKey(string productID, DateTime expireDate)
	{
		// A character's position in this table is the 5-bit value it encodes; the copy in
		// IsKeyValid must keep the same order.
		char[] alphabet = new char[32]
		{
			'A',
			'7',
			'C',
			'D',
			'S',
			'F',
			'2',
			'G',
			'3',
			'H',
			'J',
			'4',
			'9',
			'L',
			'5',
			'M',
			'N',
			'6',
			'B',
			'P',
			'Q',
			'8',
			'R',
			'E',
			'T',
			'U',
			'K',
			'V',
			'W',
			'X',
			'Y',
			'Z'
		};
		DateTime now = DateTime.Now;
		// The ID is doubled until it has at least 16 characters, e.g. "abc" becomes 6, 12, then 24
		// characters; an empty ID never grows and loops forever.
		while (productID.Length < 16)
		{
			productID += productID;
		}
		productID = productID.ToLower();
		// Only the low 32 bits of the tick count are kept.
		uint timePart = (uint)now.Ticks + timeAdd;
		uint datePart = DateToInt(now) + timeAdd;
		timeAdd++;
		uint idHigh = 0u;
		uint idLow = 0u;
		int idIndex = 0;
		// The first eight characters of the padded ID, one per byte, are mixed into the time and
		// date parts below.
		for (int i = 0; i < 4; i++)
		{
			idHigh <<= 8;
			idHigh |= productID[idIndex++];
		}
		for (int j = 0; j < 4; j++)
		{
			idLow <<= 8;
			idLow |= productID[idIndex++];
		}
		timePart ^= idHigh;
		datePart ^= idLow;
		timePart &= CharacterMask;
		datePart &= CharacterMask;
		if (DateTime.Compare(expireDate, DateTime.MinValue) > 0 && DateTime.Compare(expireDate, DateTime.MaxValue) < 0)
		{
			datePart &= 4025540848u;
			// For 2015-03-14 the month 3 goes in the low byte, the day 14 in the next byte and
			// 2015 - 2013 = 2 in the third byte; IsKeyValid reads them back from the same places.
			uint month = (uint)expireDate.Month;
			uint day = (uint)(expireDate.Day << 8);
			uint year = (uint)(expireDate.Year - 2013 << 16);
			datePart |= day | month | year | ExpireBits;
		}
		else
		{
			datePart &= ExpireInvMask;
		}
		// Product of every character code, wrapping on overflow, then XORed with the time part so
		// the check depends on both.
		uint checkPart = 1u;
		for (int k = 0; k < productID.Length; k++)
		{
			checkPart *= productID[k];
		}
		checkPart ^= timePart;
		checkPart &= CharacterMask;
		// The time part is passed twice; IsKeyValid calls Sum with the same arguments so the two
		// results can match.
		uint sumPart = Sum(productID, timePart, timePart, checkPart);
		string text = string.Empty;
		// Each group takes the low five bits of the lowest byte first, so the first character of a
		// group holds byte 0 of its part.
		for (int i = 0; i < 4; i++)
		{
			uint index = timePart & 0x1Fu;
			timePart >>= 8;
			text += alphabet[index];
		}
		text += '-';
		for (int i = 0; i < 4; i++)
		{
			uint index = datePart & 0x1Fu;
			datePart >>= 8;
			text += alphabet[index];
		}
		text += '-';
		for (int i = 0; i < 4; i++)
		{
			uint index = checkPart & 0x1Fu;
			checkPart >>= 8;
			text += alphabet[index];
		}
		text += '-';
		for (int i = 0; i < 4; i++)
		{
			uint index = sumPart & 0x1Fu;
			sumPart >>= 8;
			text += alphabet[index];
		}
		return text;
	}

	/// <summary>
	/// Decodes the four groups, compares the check part, then the sum part, and only for a key that
	/// passes both looks at the expiry date.
	/// </summary>
	public static ValidateResult IsKeyValid(string productID, string key)
	{
		// 19 is four groups of four characters plus three separators.
		if (string.IsNullOrEmpty(key) || key.Length != 19 || string.IsNullOrEmpty(productID))
		{
			return ValidateResult.Invalid;
		}
		// Must pad and lower-case exactly as EncodeKey does, or no key would match.
		while (productID.Length < 16)
		{
			productID += productID;
		}
		productID = productID.ToLower();
		char[] alphabet = new char[32]
		{
			'A',
			'7',
			'C',
			'D',
			'S',
			'F',
			'2',
			'G',
			'3',
			'H',
			'J',
			'4',
			'9',
			'L',
			'5',
			'M',
			'N',
			'6',
			'B',
			'P',
			'Q',
			'8',
			'R',
			'E',
			'T',
			'U',
			'K',
			'V',
			'W',
			'X',
			'Y',
			'Z'
		};
		uint timePart = 0u;
		uint datePart = 0u;
		uint checkPart = 0u;
		uint sumPart = 0u;
		int idIndex = 0;
		int keyIndex = 0;
		uint idHigh = 0u;
		uint idLow = 0u;
		for (int i = 0; i < 4; i++)
		{
			idHigh <<= 8;
			idHigh |= productID[idIndex++];
		}
		for (int j = 0; j < 4; j++)
		{
			idLow <<= 8;
			idLow |= productID[idIndex++];
		}
		// Each character's alphabet index goes into the top byte while earlier values shift down,
		// so after four characters the first sits in byte 0, undoing EncodeKey's order; a
		// character not in the alphabet leaves its byte zero.
		for (int i = 0; i < 4; i++)
		{
			timePart >>= 8;
			for (int c = 0; c < alphabet.Length; c++)
			{
				if (key[keyIndex] == alphabet[c])
				{
					timePart |= (uint)(c << 24);
					break;
				}
			}
			keyIndex++;
		}
		// Steps over the separator without checking what it is.
		keyIndex++;
		for (int i = 0; i < 4; i++)
		{
			datePart >>= 8;
			for (int c = 0; c < alphabet.Length; c++)
			{
				if (key[keyIndex] == alphabet[c])
				{
					datePart |= (uint)(c << 24);
					break;
				}
			}
			keyIndex++;
		}
		keyIndex++;
		for (int i = 0; i < 4; i++)
		{
			checkPart >>= 8;
			for (int c = 0; c < alphabet.Length; c++)
			{
				if (key[keyIndex] == alphabet[c])
				{
					checkPart |= (uint)(c << 24);
					break;
				}
			}
			keyIndex++;
		}
		keyIndex++;
		for (int i = 0; i < 4; i++)
		{
			sumPart >>= 8;
			for (int c = 0; c < alphabet.Length; c++)
			{
				if (key[keyIndex] == alphabet[c])
				{
					sumPart |= (uint)(c << 24);
					break;
				}
			}
			keyIndex++;
		}
		// Recomputed from the product ID and decoded time part in the same way EncodeKey built its
		// check part.
		uint expectedCheck = 1u;
		for (int k = 0; k < productID.Length; k++)
		{
			expectedCheck *= productID[k];
		}
		expectedCheck ^= timePart;
		expectedCheck &= CharacterMask;
		uint maskedCheck = checkPart & ExpireMask;
		expectedCheck &= ExpireMask;
		if (maskedCheck != expectedCheck)
		{
			return ValidateResult.Invalid;
		}
		// Uses the decoded check part, not the recomputed one, matching EncodeKey's call.
		uint checksum = Sum(productID, timePart, timePart, checkPart);
		ValidateResult result = ((checksum == sumPart) ? ValidateResult.Valid : ValidateResult.Invalid);
		if (result != ValidateResult.Valid)
		{
			return result;
		}
		// Keys built with no expiry date have this flag cleared and are Valid from here on.
		if ((datePart & ExpireBits) == ExpireBits)
		{
			int month = (int)(datePart & 0xF);
			int day = (int)((datePart & 0x1F00) >> 8);
			// Four year bits allow decoded years from 2013 to 2028.
			int year = (int)(((datePart & 0xF0000) >> 16) + 2013);
			// A decoded month or day of zero, or a day past the month's end, makes this
			// constructor throw.
			DateTime expireDate = new DateTime(year, month, day);
			// Compared by calendar day only, so a key is still Valid on its expiry date and
			// Expired from the next day.
			DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			if (DateTime.Compare(today, expireDate) > 0)
			{
				return ValidateResult.Expired;
			}
		}
		return ValidateResult.Valid;
	}

	/// <summary>
	/// Combines the year since 2013, day of year, hour and minute field; e.g. 2014, day 2, 03:04
	/// gives 525960 + 2880 + 180 + 240 = 529260.
	/// </summary>
	private static uint DateToInt(DateTime dt)
	{
		int minutes = (dt.Year - 2013) * 525960;
		minutes += dt.DayOfYear * 1440;
		minutes += dt.Hour * 60;
		minutes += dt.Minute * 60;
		return (uint)minutes;
	}

	/// <summary>
	/// Builds the fourth key part; EncodeKey and IsKeyValid must call it with the same arguments to
	/// agree.
	/// </summary>
	private static uint Sum(string productID, uint v1, uint v2, uint v3)
	{
		uint total = 0u;
		// Shifting after each character makes the total depend on character order, not just on
		// which characters appear.
		for (int i = 0; i < productID.Length; i++)
		{
			total += productID[i];
			total <<= 1;
		}
		// Each byte of the three values is added at a different scale, so bytes in different
		// positions do not cancel out.
		total += (v1 & 0xFF);
		total += (v2 & 0xFF);
		total += (v3 & 0xFF);
		total += (v1 & 0xFF00) >> 7;
		total += (v2 & 0xFF00) >> 7;
		total += (v3 & 0xFF00) >> 7;
		total += (v1 & 0xFF0000) >> 14;
		total += (v2 & 0xFF0000) >> 14;
		total += (v3 & 0xFF0000) >> 14;
		total += (v1 & 0xFF000000u) >> 21;
		total += (v2 & 0xFF000000u) >> 21;
		total += (v3 & 0xFF000000u) >> 21;
		// Spreads groups of the total's bits into separate bytes so each byte supplies one key
		// character.
		uint packed = 0u;
		packed |= (total & 0xF8000) << 24;
		packed |= (total & 0x7C00) << 16;
		packed |= (total & 0x3E0) << 8;
		packed |= total & 0x1F;
		return packed & CharacterMask;
	}
}
