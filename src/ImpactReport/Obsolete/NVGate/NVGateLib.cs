/*
 * Parses a binary result buffer into typed blocks that sit one after another. NvResult moves a
 * single offset through the buffer. It reads the HEAD block first, then uses that block's
 * ResultType, Dimension, Complex and Size fields to choose which blocks follow and in what order.
 * It builds each block at the current offset and then moves past it. Each block constructor reads
 * fixed fields with BitConverter, in the machine's byte order, and reads NUL-terminated Shift_JIS
 * strings through NvResult.ConvertString. Blocks the header doesn't call for stay null, so callers
 * must use the property that matches the result kind.
 */
using System;
using System.Text;

namespace NvDrive
{
	public class NvResult
	{
		/// <summary>
		/// Only the blocks chosen by the header's result type, dimension and complex flag are
		/// assigned; the rest stay null.
		/// </summary>
		private HeaderBlock head;
		private XregBlock xreg;
		private XrefBlock xref;
		private CvecBlock cvec;
		private RvecBlock rvec;

		private DwtfBlock dwtf;
		private CwtfBlock cwtf;
		private RwtfBlock rwtf;

		private ScalBlock scal;

		public HeaderBlock HEAD
		{
			get{ return head; }
		}
		public XregBlock XREG
		{
			get{ return xreg; }
		}
		public XrefBlock XREF
		{
			get{ return xref; }
		}
		public CvecBlock CVEC
		{
			get{ return cvec; }
		}
		public RvecBlock RVEC
		{
			get{ return rvec; }
		}
		public DwtfBlock DWTF
		{
			get{ return dwtf; }
		}
		public CwtfBlock CWTF
		{
			get{ return cwtf; }
		}
		public RwtfBlock RWTF
		{
			get{ return rwtf; }
		}
		public ScalBlock SCAL
		{
			get{ return scal; }
		}

		/// <summary>
		/// Reads blocks strictly in buffer order, so each constructor needs the offset left by the
		/// one before it, and a wrong BlockSize in any block shifts every later read. A ResultType
		/// other than 1, 2, 3 or 8, or a wave whose Dimension is neither 2 nor 3, leaves every
		/// block but HEAD null.
		/// </summary>
		public NvResult(byte[] dataArray)
		{
			int sp = 0;		// データポインタ

			//基本ヘッダを取得
			head = new HeaderBlock(dataArray, sp);
			// Every block starts with a 4-byte id, a 2-byte version and a 4-byte size, so adding
			// BlockSize+10 treats BlockSize as the bytes after those 10; a block at offset 0 with
			// BlockSize 40 puts the next block at 50.
			sp += head.BlockSize+10;

			switch(head.ResultType)
			{
				case 1:	//Scalar
					// A scalar result carries only the SCAL block after the header.
					scal = new ScalBlock(dataArray, sp);
					sp += scal.BlockSize+10;
					break;
				case 2:	//Xyreg
					// XY results hold the X-axis block, then one data vector of head.Size points,
					// read as complex when Complex is 1 and as real otherwise.
					xreg = new XregBlock(dataArray, sp);
					sp += xreg.BlockSize+10;
					if(head.Complex == 1)
					{
						cvec    = new CvecBlock(dataArray, sp, head.Size);
						sp += cvec.BlockSize+10;
					}
					else
					{
						rvec    = new RvecBlock(dataArray, sp, head.Size);
						sp += rvec.BlockSize+10;
					}

					break;

				case 3: //Xyref
					// XY-with-reference results put the per-channel XREF block first, which also
					// needs head.Size to read its data matrix, and then the data vector.
					xref = new XrefBlock(dataArray, sp, head.Size);
					sp += xref.BlockSize+10;
					if(head.Complex == 1)
					{
						cvec    = new CvecBlock(dataArray, sp, head.Size);
						sp += cvec.BlockSize+10;
					}
					else
					{
						rvec    = new RvecBlock(dataArray, sp, head.Size);
						sp += rvec.BlockSize+10;
					}
					break;
				case 8:  //wave

					// Dimension 2 reads DWTF, XREF, then a data vector; only DWTF's size is read,
					// to step past it.
					if(head.Dimension == 2)
					{
						//クロスファンクションのデータを取得 [Cross function]
						dwtf = new DwtfBlock(dataArray, sp);
						sp += dwtf.BlockSize+10;
						
						xref = new XrefBlock( dataArray, sp, head.Size );
						sp += xref.BlockSize+10;

						if(head.Complex == 1)
						{
							cvec = new CvecBlock(dataArray, sp, head.Size);
							sp += cvec.BlockSize+10;
						}
						else
						{
							rvec = new RvecBlock(dataArray, sp, head.Size);
							sp += rvec.BlockSize+10;
						}
					}
					else if(head.Dimension == 3)
					{
						//ウォーターフォール [Waterfall]
						dwtf = new DwtfBlock(dataArray, sp);
						sp += dwtf.BlockSize+10;

						xref = new XrefBlock( dataArray, sp, head.Size );
						sp += xref.BlockSize+10;

						// Dimension 3 adds an X-axis block after XREF and ends with a CWTF or RWTF
						// block, of which only the size is read, so the waterfall contents are
						// stepped over rather than decoded.
						xreg = new XregBlock(dataArray, sp);
						sp += xreg.BlockSize+10;


						if(head.Complex == 1)
						{
							cwtf = new CwtfBlock( dataArray, sp);
							sp += cwtf.BlockSize+10;
						}
						else
						{
							rwtf = new RwtfBlock( dataArray, sp);
							sp += rwtf.BlockSize+10;
						}
					}
					break;

			}
		}

		/// <summary>
		/// byte配列を char　String に変換する
		/// </summary>
		/// <param name="byteArray">byte配列</param>
		/// <param name="startIndex">スタートポジション</param>
		/// <param name="dataStr"></param>
		/// <returns></returns>
		public static int ConvertString(byte[] byteArray, int startIndex, ref string dataStr)
		{
			// Scans from startIndex to the first zero byte, decodes the bytes before it as
			// Shift_JIS and returns the bytes used including the terminator, so callers can add
			// the result straight to their offset; bytes 'H','z',0 give "Hz" and return 3, and a
			// zero byte at startIndex gives a zero-length string and returns 1.
			int strLength=0;
			byte[] _dat;
			int pos = startIndex;

			//charの長さ取得
			while(byteArray[pos] != 0)
			{
				pos ++;
				strLength ++;
			}
			_dat = new byte[strLength];
			Array.Copy(byteArray, startIndex, _dat, 0, _dat.Length);
			dataStr = Encoding.GetEncoding("Shift_Jis").GetString(_dat).TrimEnd(new char[]{'\0'});

			return strLength+1;
		}
	}

	/// <summary>
	/// データ外部フォーマットの基本ヘッダクラス
	/// </summary>
	public class HeaderBlock
	{
		private string  id;             //4バイト．'HEAD'で固定
		private short   version;        //2バイト．4に固定(結果意外はデフォルトで２に固定)
		private int     blockSize;      //4バイト．このブロックのデータサイズ(byte)
		private short   resultType;     //2byte．1=scalar; 2=Xy;3=Xy+Reference;8=Wave
		/// <summary>
		/// Point count of each vector; NvResult passes it to XREF, CVEC and RVEC, which size their
		/// arrays from it.
		/// </summary>
		private int     size;           //4バイト．結果のサイズ
		private short   dimension;      //2byte．結果の次元数(Scal=1,XY=2,XYRef=2,CFnc=2,Wave =3)
		/// <summary>
		/// NvResult tests this for exactly 1 to choose complex blocks; any other value selects the
		/// real ones.
		/// </summary>
		private short   complex;        //2byte．1:結果は複素
		private short   measureStatus;  //2byte．1=完全 Scalarでは無効
		private string  physicalQuantity;	//可変長．リザルトの物理量。区切りは\0 括弧で単位を記述する
		private string  unitName;           //可変長．リザルトの単位 名称
		private string  unitLabel;          //可変長．リザルトの単位表示ラベル
		private string  name;               //可変長．リザルト名
		#region プロパティ
		//ID
		public string   Id
		{
			get{ return id; }
		}
		//バージョン
		public short    Version
		{
			get{ return version; }
		}
		// このブロックのデータサイズ
		public int      BlockSize
		{
			get{ return blockSize; }
		}
		//1=scalar; 2=Xy;3=Xy+Reference;8=Wave
		public short    ResultType
		{
			get{ return resultType; }
		}
		//サイズ
		public int      Size
		{
			get{ return size; }
		}
		//次元数Scal=1,XY=2,XYRef=2,CFnc=2,Wave =3
		public short    Dimension
		{
			get{ return dimension; }
		}
		//1:結果は複素数
		public short    Complex
		{
			get{ return complex; }
		}
		//1=完全 Scalarでは無効
		public short    MeasureStatus
		{
			get{ return measureStatus; }
		}
		//リザルトの物理量
		public string PhysicalQuantity
		{
			get{ return physicalQuantity; }
		}
		//リザルト単位
		public string UnitName
		{
			get{ return unitName; }
		}
		//リザルト表示
		public string UnitLabel
		{
			get{ return unitLabel; }
		}
		//リザルト名
		public string Name
		{
			get{ return name; }
		}
		#endregion

		/// <summary>
		/// The fixed fields take 22 bytes (4+2+4+2+4+2+2+2) and four NUL-terminated strings follow,
		/// so the end position varies with the strings; it is not returned, and NvResult steps past
		/// the block by BlockSize+10 instead.
		/// </summary>
		public HeaderBlock(byte[] blockArray, int blockStart)
		{
			int sp = blockStart;

			id              = Encoding.GetEncoding("Shift_Jis").GetString(blockArray, sp, 4);	sp+=4;
			version         = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			blockSize       = BitConverter.ToInt32(blockArray, sp);				sp+=4;
			resultType      = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			size            = BitConverter.ToInt32(blockArray, sp);				sp+=4;
			dimension       = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			complex         = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			measureStatus   = BitConverter.ToInt16(blockArray, sp);				sp+=2;

			sp += NvResult.ConvertString(blockArray, sp, ref physicalQuantity);		//物理量
			sp += NvResult.ConvertString(blockArray, sp, ref unitName);				//単位
			sp += NvResult.ConvertString(blockArray, sp, ref unitLabel);			//単位ラベル
			sp += NvResult.ConvertString(blockArray, sp, ref name);					//結果名
		}
	}


	/// <summary>
	/// Xy+Rの結果コントロールブロック
	/// </summary>
	public class XregBlock
	{
		private string  id;             //4byte. ’XREG’で固定
		private short   version;        //2byte. 4に固定
		private int     blockSize;      //4byte. このブロックのデータサイズ(byte)

		private float   start;          //4byte. X軸の始点
		private float   stop;           //4byte. X軸の終点
		private short   nOctave;        //2byte. 0：リニア　0<：オクターブｙ　0>：対数

		private string  physicalQuantity;	//可変長 リザルトの物理量。区切りは\0 括弧で単位を記述する
		private string  unitName;           //可変長 リザルトの単位 名称
		private string  unitLable;          //可変長 リザルトの単位表示ラベル

		public string   Id
		{
			get{ return id; }
		}
		public short    Version
		{
			get{ return version; }
		}
		public int      BlockSize
		{
			get{ return blockSize; }
		}
		public float    Start
		{
			get{ return start; }
		}
		public float    Stop
		{
			get{ return stop; }
		}
		//0：リニア　0<：オクターブｙ　0>：対数
		public float    NOctave
		{
			get{ return nOctave; }
		}
		public string   PhysicalQuantity
		{
			get{ return physicalQuantity; }
		}
		public string   UnitName
		{
			get{ return unitName; }
		}
		public string UnitLabel
		{
			get{ return unitLable; }
		}

		/// <summary>
		/// Reads the 10 header bytes, two floats for the axis start and stop, a 2-byte count, then
		/// three NUL-terminated strings; the end offset is not returned, so NvResult relies on
		/// BlockSize to find the next block.
		/// </summary>
		public XregBlock(byte[] blockArray, int blockStart)
		{
			int sp = blockStart;
			id              = Encoding.GetEncoding("Shift_Jis").GetString(blockArray, sp, 4);	sp+=4;
			version         = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			blockSize       = BitConverter.ToInt32(blockArray, sp);				sp+=4;

			start           = BitConverter.ToSingle(blockArray, sp);			sp+=4;
			stop            = BitConverter.ToSingle(blockArray, sp);			sp+=4;
			nOctave         = BitConverter.ToInt16(blockArray, sp);				sp+=2;

			sp += NvResult.ConvertString(blockArray, sp, ref physicalQuantity);		//物理量
			sp += NvResult.ConvertString(blockArray, sp, ref unitName);				//単位
			sp += NvResult.ConvertString(blockArray, sp, ref unitLable);			//表示単位
		}
	}

	/// <summary>
	/// XY+REFの結果コントロールブロック
	/// </summary>
	public class XrefBlock
	{
		private string  id;                 //4バイト. 固定文字列'XREF'
		private short   version;            //2バイト.
		private int     blockSize;          //4バイト. このデータブロック全体のサイズ(byte)

		private short   nbRef;              //2バイト. 測定チャネル数（Gen以外)

		//可変長.ベクトル名称
		//可変長.物理量
		//可変長.単位名称
		//可変長.単位表示ラベル
		private string[] vecName;            //可変長.ベクトル名称nbRef 個分存在
		private string[] physicalQuantity;   //可変長.物理量
		private string[] unitName;           //可変長.単位名称
		private string[] unitLabel;          //可変長.単位表示ラベル

		/// <summary>
		/// Indexed [channel, point]; the second dimension comes from the size argument, not from a
		/// value in this block.
		/// </summary>
		private float[,] data;                   //nbRef と Sizeを乗じた個数４バイト実数が存在
		private float[] relPrecision;         //nbRef個
		private float[] absPrecision;         //nbRef個
		private float[] min;                  //4バイト実数　n> ＝Minは正規化データ（-1~$1)にnbRef個
		private float[] max;                  //4バイト実数　-1 =< Maxは正規化データにnbRef個
		/// <summary>
		/// Stays null unless version is at least 3.
		/// </summary>
		private string magunitudeKey = null;         //可変長

		#region プロパティ
		public string   Id{ get{ return id; } }
		public short    Version{ get{ return version; } }
		public int      BlockSize{ get{ return blockSize; } }

		public short    NbRef{ get{ return nbRef; } }
		public string[] VecName{ get{ return vecName; } }
		public string[] PhysicalQuantity{ get{ return physicalQuantity; } }
		public string[] UnitName{ get{ return unitName; } }
		public string[] UnitLabel{ get{ return unitLabel; } }
		public float[,] Data{ get{ return data; } }
		public float[] RelPrecision{ get{ return relPrecision; } }
		public float[] AbsPrecision{ get{ return absPrecision; } }
		public float[] Min{ get{ return min; } }
		public float[] Max{ get{ return max; } }
		public string MagunitudeKey{ get{ return magunitudeKey; } }
		#endregion

		/// <summary>
		/// For each channel the layout is four strings, then size floats, then two precision floats
		/// when version is at least 1 and min/max floats when it is at least 2; one magnitude-key
		/// string follows all channels when version is at least 3. For example, nbRef 2, size 3 and
		/// version 2 read, for each channel, four strings plus 12 data bytes, 8 precision bytes and
		/// 8 min/max bytes.
		/// </summary>
		public XrefBlock(byte[] blockArray, int blockStart, int size)
		{
			//データポインタを先頭にセット
			int sp = blockStart;

			//ヘッダーブロック
			id              = Encoding.GetEncoding("Shift_Jis").GetString(blockArray, sp, 4);	sp+=4;
			version         = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			blockSize       = BitConverter.ToInt32(blockArray, sp);				sp+=4;

			nbRef           = BitConverter.ToInt16(blockArray, sp);				sp+=2;

			//配列を設定
			vecName             = new string[(int)nbRef];
			physicalQuantity    = new string[(int)nbRef];
			unitName            = new string[(int)nbRef];
			unitLabel           = new string[(int)nbRef];

			// All arrays are sized from nbRef before reading, so an nbRef of 0 gives empty arrays
			// and skips the loop.
			data                = new float[(int)nbRef, size];
			relPrecision        = new float[(int)nbRef];
			absPrecision        = new float[(int)nbRef];
			min                 = new float[(int)nbRef];
			max                 = new float[(int)nbRef];


			//データブロック部の変換処理
			for(int i=0; i<nbRef; i++)
			{
				sp += NvResult.ConvertString(blockArray, sp, ref vecName[i]);		//ベクトル名称
				sp += NvResult.ConvertString(blockArray, sp, ref physicalQuantity[i]);	//物理量
				sp += NvResult.ConvertString(blockArray, sp, ref unitName[i]);		//単位名ｗ
				sp += NvResult.ConvertString(blockArray, sp, ref unitLabel[i]);		//単位表示

				for(int j=0; j<size; j++)
				{
					data[i,j] = BitConverter.ToSingle(blockArray, sp);				// データ部
					sp += 4;
				}

				// Below version 1 these entries keep the array default of 0, and the same holds
				// for min and max below version 2.
				if(version >= 1)
				{
					relPrecision[i] = BitConverter.ToSingle(blockArray, sp);		//相対的な精度
					sp += 4;
					absPrecision[i] = BitConverter.ToSingle(blockArray, sp);		//絶対的な精度
					sp += 4;
				}

				if(version >= 2)
				{
					min[i]      = BitConverter.ToSingle(blockArray, sp);			//最小データ	-1～1に正規化
					sp += 4;
					max[i]      = BitConverter.ToSingle(blockArray, sp);			//最大データ
					sp += 4;
				}
			}

			if(version >= 3)
			{
				sp += NvResult.ConvertString(blockArray, sp, ref magunitudeKey);	// 文字列　可変　区切りは\0
			}
		}
	}

	/// <summary>
	/// 複素数を扱う結果コントロールブロック
	/// </summary>
	public class CvecBlock
	{
		private string  id;                 //4byte. 固定文字列'CVEC'
		private short   version;            //2byte. 2に固定
		private int     blockSize;          //4byte. このブロックのデータサイズ(byte)

		private float   realMin;            //4バイト 実部の最少データ　-1～1に正規化
		private float   realMax;            //4バイト 実部の最大データ　

		private float   imMin;              //4バイト 虚部の最少データ　
		private float   imMax;              //4バイト 虚部の最大データ　

		private float[]   data;              //複素数（実部・虚部の４バイト実数表現）

		///**************プロパティ***************/
		public string   Id{ get{ return id; } }
		public short    Version{ get{ return version; } }
		public int      BlockSize{ get{ return blockSize; } }

		public float    RealMin{ get{ return realMin; } }
		public float    RealMax{ get{ return realMax; } }
		public float    ImMin{ get{ return imMin; } }
		public float    ImMax{ get{ return imMax; } }
		public float[]  Data{ get{ return data; } }

		/// <summary>
		/// The 10 header bytes and four range floats (16 bytes) come before the data, so the data
		/// starts 26 bytes after blockStart.
		/// </summary>
		public CvecBlock(byte[] blockArray, int blockStart, int size)
		{
			//データポインタを先頭にセット
			int sp = blockStart;
			
			id              = Encoding.GetEncoding("Shift_Jis").GetString(blockArray, sp, 4);	sp+=4;
			version         = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			blockSize       = BitConverter.ToInt32(blockArray, sp);				sp+=4;

			realMin         = BitConverter.ToSingle(blockArray, sp);			sp+=4;
			realMax         = BitConverter.ToSingle(blockArray, sp);			sp+=4;

			imMin           = BitConverter.ToSingle(blockArray, sp);			sp+=4;
			imMax           = BitConverter.ToSingle(blockArray, sp);			sp+=4;

			// Holds size pairs stored real then imaginary, so point k is data[2k] and data[2k+1];
			// a size of 4 reads 8 floats, or 32 bytes.
			data = new float[size*2];
			for(int i=0; i<size*2; i++)
			{
				data[i] = BitConverter.ToSingle(blockArray, sp);				// データ部
				sp += 4;
			}
		}
	}

	/// <summary>
	/// 実数を扱う結果コントロールブロック
	/// </summary>
	public class RvecBlock
	{
		private string  id;                 //4byte. 固定文字列'RVEC'
		private short   version;            //2byte. 2に固定
		private int     blockSize;          //4byte. このブロックのデータサイズ(byte)

		private float   realMin;            //4バイト 最小データ　-1～1に正規化
		private float   realMax;            //4バイト 最大データ　

		private float[]   data;              //実数データ（４バイト実数表現）

		public string   Id{ get{ return id; } }
		public short    Version{ get{ return version; } }
		public int      BlockSize{ get{ return blockSize; } }

		public float    RealMin{ get{ return realMin; } }
		public float    RealMax{ get{ return realMax; } }
		public float[]  Data{ get{ return data; } }

		/// <summary>
		/// Same layout as CVEC with only the two real range floats, so the data starts 18 bytes in
		/// and holds size single floats.
		/// </summary>
		public RvecBlock(byte[] blockArray, int blockStart, int size)
		{
			//データポインタを先頭にセット
			int sp = blockStart;
			
			id              = Encoding.GetEncoding("Shift_Jis").GetString(blockArray, sp, 4);	sp+=4;
			version         = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			blockSize       = BitConverter.ToInt32(blockArray, sp);				sp+=4;

			realMin         = BitConverter.ToSingle(blockArray, sp);			sp+=4;
			realMax         = BitConverter.ToSingle(blockArray, sp);			sp+=4;

			data = new float[size];
			for(int i=0; i<size; i++)
			{
				data[i] = BitConverter.ToSingle(blockArray, sp);				// データ部
				sp += 4;
			}
		}
	}

	/// <summary>
	/// ウェーブ（クロスファンクション・ウォーターフォール）の結果コントロールブロック
	/// </summary>
	public class DwtfBlock
	{
		/// <summary>
		/// This class and its two subclasses keep only the size, which NvResult needs to step past
		/// the block; the id, version and contents are never read.
		/// </summary>
		private int     blockSize;          //4byte. このブロックのデータサイズ(byte)

		public int      BlockSize{ get{ return blockSize; } }

		public DwtfBlock(byte[] blockArray, int blockStart)
		{
			//ID(4byte)とバージョン(2byte)の後のブロックサイズを取得
			blockSize       = BitConverter.ToInt32(blockArray, blockStart+6);
		}
	}

	/// <summary>
	/// 複素数のウォーターフォールの結果コントロールブロック（'CWTF'）
	/// </summary>
	public class CwtfBlock : DwtfBlock
	{
		public CwtfBlock(byte[] blockArray, int blockStart) : base(blockArray, blockStart)
		{
		}
	}

	/// <summary>
	/// 実数のウォーターフォールの結果コントロールブロック（'RWTF'）
	/// </summary>
	public class RwtfBlock : DwtfBlock
	{
		public RwtfBlock(byte[] blockArray, int blockStart) : base(blockArray, blockStart)
		{
		}
	}

	/// <summary>
	/// SCALの結果コントロールブロック
	/// </summary>
	public class ScalBlock
	{
		private string id;              //4バイト．'SCAL'で固定
		private short version;          //2バイト．
		private int blockSize;          //4バイト．このブロックのデータサイズ(byte)
		private float min;               //4バイト．最小データ　-1～1に正規化
		private float max;              //4バイト．最大データ
		private float value;            //4バイト．結果データ

		public string Id{ get{ return id; } }
		public short Version{ get{ return version; } }
		public int BlockSize{ get{ return blockSize; } }
		public float Min{ get{ return min; } }
		public float Max{ get{ return max; } }
		public float Value{ get{ return value; } }

		/// <summary>
		/// Reads the 10 header bytes, then min, max and the value as three floats, 22 bytes in all.
		/// </summary>
		public ScalBlock(byte[] blockArray, int blockStart)
		{
			//データポインタを先頭にセット
			int sp = blockStart;
			
			id              = Encoding.GetEncoding("Shift_Jis").GetString(blockArray, sp, 4);	sp+=4;
			version         = BitConverter.ToInt16(blockArray, sp);				sp+=2;
			blockSize       = BitConverter.ToInt32(blockArray, sp);				sp+=4;

			min             = BitConverter.ToSingle(blockArray, sp);			sp+=4;
			max             = BitConverter.ToSingle(blockArray, sp);			sp+=4;

			value           = BitConverter.ToSingle(blockArray, sp);			sp+=4;
		}
	}
}
