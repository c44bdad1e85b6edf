using UnityEngine;
using System.IO;

public class clAuxFunctions
{
	private static readonly string[] cSUFFIXES = { "", "K", "M", "B", "T", "Q" };

	/// <summary>
	/// The engine's persistent data folder, ending in a directory separator.
	/// </summary>
	public static string mGetApplicationSavePath()
	{
		string lPath = Application.persistentDataPath;
		return Path.EndsInDirectorySeparator( lPath ) ? lPath : lPath + Path.DirectorySeparatorChar;
	}

	/// <summary>
	/// Short money text: below 1000 the number itself, above it thousands, millions... cut (not
	/// rounded) to one decimal below 100 of the unit, e.g. 1250 gives "1.2K", 123456 gives "123K".
	/// </summary>
	public static string mFormatValue( long aValue )
	{
		if ( aValue < 1000 )
		{
			return aValue.ToString();
		}

		int  lIdx = 0;
		long lUnit = 1;
		while ( lIdx < cSUFFIXES.Length - 1 && aValue / lUnit >= 1000 )
		{
			lUnit *= 1000;
			lIdx++;
		}

		long lTenths = aValue / ( lUnit / 10 );
		long lWhole  = lTenths / 10;
		long lDec    = lTenths % 10;

		if ( lWhole >= 100 || lDec == 0 )
		{
			return lWhole + cSUFFIXES[lIdx];
		}
		return lWhole + "." + lDec + cSUFFIXES[lIdx];
	}
}
