using System;

/// <summary>
/// A dotted version such as "1.2.10", compared part by part as numbers; a missing or unreadable
/// part counts as 0, so "1.2" equals "1.2.0".
/// </summary>
public class VersionNumber
{
	private string	m_Text;
	private int[]	m_Parts;

	public VersionNumber( string lText )
	{
		m_Text = lText ?? string.Empty;
		string[] lParts = m_Text.Split( '.' );
		m_Parts = new int[lParts.Length];
		for ( int i = 0; i < lParts.Length; i++ )
		{
			int.TryParse( lParts[i], out m_Parts[i] );
		}
	}

	private static int Compare( VersionNumber lA, VersionNumber lB )
	{
		for ( int i = 0; i < Math.Max( lA.m_Parts.Length, lB.m_Parts.Length ); i++ )
		{
			int lDiff = ( i < lA.m_Parts.Length ? lA.m_Parts[i] : 0 ) - ( i < lB.m_Parts.Length ? lB.m_Parts[i] : 0 );
			if ( lDiff != 0 )
			{
				return lDiff;
			}
		}
		return 0;
	}

	public static bool operator <( VersionNumber lA, VersionNumber lB ) { return Compare( lA, lB ) < 0; }
	public static bool operator >( VersionNumber lA, VersionNumber lB ) { return Compare( lA, lB ) > 0; }

	public static explicit operator string( VersionNumber lVersion ) { return lVersion.m_Text; }
}
