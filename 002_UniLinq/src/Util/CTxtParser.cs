using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
// 관련 클래스 세트
// CRows -> CCols의 리스트
namespace Util {

/// <summary>
/// 데이터 표의  가로줄에 해당 하는 데이터
/// </summary>
public class CCols
{
	/// <summary>
	/// 데이터
	/// </summary>
	/// <value>해당칸에 등록된 데이터.</value>
	private Dictionary<string, string> m_Dictionary = new Dictionary<string, string>();
	
	/// <summary>
	/// Gets the value with the specified key.
	/// </summary>
	/// <param name="key">Key.</param>
	public string this[string key]
	{
		get
		{
            // A missing key is logged first so the failing column name shows up in the Unity
            // console before the exception.
            if (!m_Dictionary.ContainsKey(key))
            {
                UnityEngine.Debug.Log("CCols Key err: " + key);
                UnityEngine.Debug.Log("Key Value == null. Remove to Comment or check -> Key Value ");
            }

            // When the key is missing, this line throws KeyNotFoundException right after the log
            // above; the log only names the key before the throw.
            if(null == m_Dictionary[key])
            {
                UnityEngine.Debug.Log("CCols Value err: " + key);
            }

            // Every cell comes from string.Split, so a present key never holds null here; the
            // value can still be an empty string.
            return m_Dictionary[key];
		}
	}
	
	/// <summary>
	/// 열거기 획득.
	/// </summary>
	public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
	{
		return m_Dictionary.GetEnumerator();
	}
	
	/// <summary>
	/// 값 추가
	/// </summary>
	/// <param name="key">키</param>
	/// <param name="value">키값</param>
	public void Add(string key, string value)
	{
		// A duplicate key is ignored, so when a header repeats a column name the first cell under
		// that name wins and later ones are dropped silently.
		if (!m_Dictionary.ContainsKey(key)) {
			m_Dictionary.Add(key, value);
		}
	}

	/// <summary>
	/// String 값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public string ToS(string key)
	{
		return this[key];
	}

	/// <summary>
	/// UInt16 값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public ushort ToUI16(string key)
	{
        ushort value;

        // A cell that fits UInt16 is returned directly, and the warning below logs only the
        // failures.
        if( UInt16.TryParse(this[key], out value) )
        {
            return value;
        }
        else
        {
            UnityEngine.Debug.LogWarning(System.String.Format("failed conversion Key:{0} Value:{1}", key, this[key]));
            // Out-of-range values are truncated to the low 16 bits instead of throwing, e.g.
            // "70000" gives 70000 - 65536 = 4464; negative or non-numeric text still throws from
            // UInt32.Parse.
            return (ushort)UInt32.Parse(this[key]);
        }
	}

	/// <summary>
	/// UInt32 값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public uint ToUI32(string key)
	{
		// The Convert calls below throw FormatException on empty or non-numeric cells and
		// OverflowException when the number is out of range, and they parse with the current
		// culture.
		return System.Convert.ToUInt32 (this [key]);
	}

	/// <summary>
	/// Bye값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public byte ToByte(string key)
	{
		return System.Convert.ToByte (this [key]);
	}
	
	/// <summary>
	/// Int값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public int ToI(string key)
	{
		return System.Convert.ToInt32 (this [key]);
	}

	/// <summary>
	/// Int16 값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public Int16 ToI16(string key)
	{
		return System.Convert.ToInt16 (this [key]);
	}

	/// <summary>
	/// Int32 값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public Int32 ToI32(string key)
	{
		return System.Convert.ToInt32 (this [key]);
	}

	/// <summary>
	/// Int64 값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public Int64 ToI64(string key)
	{
		return System.Convert.ToInt64 (this [key]);
	}

	/// <summary>
	/// Float 값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public float ToF(string key)
	{
		// Parsing uses the invariant culture: the files write a decimal point.
		return System.Convert.ToSingle (this [key], System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Double 값 획득
	/// </summary>
	/// <param name="key">획득할 값이 저장된 key</param>
	public double ToD(string key)
	{
		return System.Convert.ToDouble (this [key], System.Globalization.CultureInfo.InvariantCulture);
	}
}


/// <summary>
/// 데이터 표의  세로줄에 해당 하는 데이터
/// </summary>
public class CRows
{
    
	// 데이터
	// Row리스트
	private List<CCols> m_List = new List<CCols>();

	//--------------------------------------------------------------------------
	//! 인덱서
	//!	Index 번째의 Cols를 반환한다
	//--------------------------------------------------------------------------
	public CCols this[int index]
	{
		get
		{
			// Throws ArgumentOutOfRangeException when index is not in 0..Count-1.
			return m_List[index] ;
		}
	}



	//-------------------------------------------------------------------------
	//! 열거기를 돌이킨다
	//-------------------------------------------------------------------------
	public IEnumerator<CCols> GetEnumerator()
	{
		return m_List.GetEnumerator() ;
	}



	//--------------------------------------------------------------------------
	//! 데이터의 추가
	//--------------------------------------------------------------------------
	public void Add(CCols Clos)
	{
		m_List.Add(Clos) ;
	}



	//--------------------------------------------------------------------------
	//! 리스트의 길이를 얻음
	//--------------------------------------------------------------------------
	public int Count
	{
		get { return m_List.Count ; }
	}

}


/// <summary>
/// 텍스트 파일의 데이터 분석 처리.
/// </summary>
public class CTxtParser
{
	// 1행 1col 
	// 1열 1row
	protected CRows m_Rows = new CRows() ;


	//--------------------------------------------------------------------------
	//! constructor
	//--------------------------------------------------------------------------
	public CTxtParser()
	{
	}


	//--------------------------------------------------------------------------
	//! constructor
	//! param Filename       파일명
	//! param ColDelim       구분기호
	//--------------------------------------------------------------------------
	public CTxtParser(string FileName, params char[] ColDelim)
	{
		Open(FileName, ColDelim) ;
	}


	//--------------------------------------------------------------------------
	//! constructor
	//! param Reader         StreamReader
	//! param ColDelim       구분기호
	//--------------------------------------------------------------------------
	public CTxtParser(StreamReader Reader, params char[] ColDelim)
	{
		Open(Reader, ColDelim) ;
	}


	//--------------------------------------------------------------------------
	//! 파일 오픈
	//! ファイルを開く
	//! Filename : 파일명
	//! ColDelim : 열 구분자
	//--------------------------------------------------------------------------
	public CRows Open(string FileName, params char[] ColDelim)
	{
		// The name is resolved against the application path before opening, so callers pass a
		// relative file name.
		System.String refpath = CFilePath.GetApplicationPathForFile(FileName);
		
		CRows rows ;
		// The file is read as UTF-16 little-endian unless a byte order mark says otherwise,
		// because detectEncodingFromByteOrderMarks is true.
		using (StreamReader Reader = new StreamReader(refpath, Encoding.Unicode, true))
		{
			// The reader is disposed when the using block ends, so the rows must be fully built
			// before it closes, and Open(StreamReader) reads to the end before returning.
			rows = Open(Reader, ColDelim) ;
		}
		
		return rows ;
	}


	//--------------------------------------------------------------------------
	//! 파일 오픈(StreamReader로 부터) 
	//! StreamReaderから開く
	//! Reader   : 스트림
	//! ColDelim : 칸 구분 기호
	//--------------------------------------------------------------------------
	public CRows Open(StreamReader Reader, params char[] ColDelim)
	{
			// The first line that is not a comment is the header; it only supplies column names
			// and is never stored as a row.
			bool bFirst = true ;
			List<string> colNameList = new List<string>() ;			// 칸이름 리스트
			string[] words = null ;
		// Rows are appended to m_Rows, so calling Open twice on one parser adds the second table
		// after the first instead of replacing it.
		while (Reader.Peek() >= 0)
		{
				// 1줄 읽기 
			string Line = Reader.ReadLine() ;
			
			// An empty line splits into a single empty cell, so a blank line after the header
			// becomes a row with only the first column, set to "".
			words = Line.Split(ColDelim);
				
				// 忽略以"//"开始的行
				if ( String.Compare("//", 0, words[0], 0, 2 ) == 0 )
					continue;
				
			// Clos stays null on the header pass, which is only safe because the loop below adds
			// names and never touches Clos while bFirst is true.
			CCols Clos = null ;
			if (!bFirst)
			{
				Clos = new CCols() ;
				m_Rows.Add(Clos) ;
			}
			
			
			// A data line with more cells than the header throws ArgumentOutOfRangeException at
			// colNameList[i]; a shorter line leaves the trailing columns absent, so reading them
			// logs a key error and throws.
			for (int i = 0; i < words.Length ; i++ )
			{
				string value = words[i];
				
				if (bFirst)
				{
					colNameList.Add(value) ;
				}
				else
				{
					Clos.Add(colNameList[i], value) ;
				}
			}
			
			// Set only after a non-comment line, so comment lines before the header do not use up
			// the header slot.
			bFirst = false ;
		}
		
		// Returns the shared m_Rows, so the caller and this parser see the same list.
		return m_Rows  ;
	}

	
	//--------------------------------------------------------------------------
	//! 길이
	//--------------------------------------------------------------------------
	public int Count
	{
		get { return m_Rows.Count ; }
	}


	//--------------------------------------------------------------------------
	//! 인덱서
	//!   i 번째의 Cols를 반환한다
	//--------------------------------------------------------------------------
	public CCols this[int i]
	{
		get { return m_Rows[i] ; }
	}
}

}
