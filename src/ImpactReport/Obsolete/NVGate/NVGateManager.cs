/*
 * Sends text commands to a TCP server and decodes its binary replies. Connect opens the stream,
 * and every command method goes through SendCmd, which writes the command, reads a 10-character
 * length header and stores the reply payload in dataArray and the header in headerStr. Each
 * wrapper reads dataArray right after its own SendCmd call, as an NvResult block structure, as
 * NUL-terminated Shift_JIS text, or as binary numbers at fixed offsets, so the shared buffer holds
 * only the latest reply. Most wrappers return 0 on success and -1 when SendCmd fails.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Sockets;


namespace NvDrive
{
	public class NVGateManager
	{
		private TcpClient nvClient;
		private NetworkStream ns;
		/// <summary>
		/// Header text of the latest reply that got past the 10-byte read.
		/// </summary>
		private string 		headerStr;

		private Encoding 	shiftJis;
		
		protected byte[]    headerArray;	//ヘッダ　byt
		/// <summary>
		/// Payload of the latest reply without its 10 header bytes; null when the reply carried no
		/// payload or the command failed before the payload arrived.
		/// </summary>
		protected byte[]	dataArray;		//データ　byt

		
		public string HeaderStr
		{
			get{ return headerStr; }
		}
		public byte[] DatArray
		{
			get{ return dataArray; }
		}
		public byte[] HeaderArray
		{
			get{ return headerArray; }
		}


		public NVGateManager()
		{
			headerArray = new byte[10];
			shiftJis	= Encoding.GetEncoding("Shift_Jis");
		}

		/// <summary>
		/// Any exception while connecting is caught and reported as false; ns is set only on
		/// success, so commands sent without a successful Connect fail inside SendCmd's catch.
		/// </summary>
		public bool Connect(string ip, int port)
		{
			try
			{
				nvClient = new TcpClient( ip, port );
				ns = nvClient.GetStream();
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Errors on close are shown in a message box and not rethrown.
		/// </summary>
		public void DisConnect()
		{
			try
			{
				nvClient.Close();
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Each call writes the command plus CRLF in code page 932 and reads exactly 10 header
		/// bytes, which must start with '0'. It parses the whole header as the payload length,
		/// reads until at least that many bytes have arrived, and keeps the first length bytes
		/// after the header, so a header of "0000000128" makes dataArray 128 bytes. It returns
		/// false on any exception, a short header, a header not starting with '0', or a stream end
		/// before the payload is complete.
		/// </summary>
		public bool SendCmd(string message)
		{
			MemoryStream	_ms = new MemoryStream();
			message += "\r\n";
			
			Encoding _enc = Encoding.GetEncoding(932);	// Shift_JIS
			byte[] sendBytes = _enc.GetBytes( message );

			// Cleared first so callers never see the previous reply's payload after this command.
			dataArray = null;

			try
			{
				ns.Write( sendBytes, 0, sendBytes.Length );
				byte[] resBytes = new byte[256];
				int resSize = 0;
		
				resSize = ns.Read( resBytes, 0, 10);	//ヘッダ受信
				//ヘッダが分かれて届いたときは残りも受信
				int headSize = resSize;
				// Keeps reading until 10 bytes are in or Read returns 0, which means the peer
				// closed the stream.
				while( headSize > 0 && resSize < 10 )
				{
					headSize = ns.Read( resBytes, resSize, 10 - resSize);
					resSize += headSize;
				}

				//ヘッダから受信
				if(resSize != 10)
				{
					_ms.Close();
					return false;
				}
				_ms.Write( resBytes, 0, resSize);
				headerArray = new byte[10];
				headerArray = _ms.ToArray();

				headerStr = _enc.GetString( headerArray );

				// A first character other than '0' counts as a failed reply, and no payload is
				// read.
				if( headerStr.Substring(0,1) != "0")
				{
					_ms.Close();
					return false;
				}

				// A header that isn't a plain integer throws here, and the catch turns that into
				// false.
				int intHeaderSize = int.Parse(headerStr);

				// A zero length leaves dataArray null, which the window-list methods check for.
				if( intHeaderSize != 0 )
				{
					int countSize = 0;
					//データ受信
					do
					{
						// Reads chunks of up to 256 bytes into the stream that already holds the
						// 10 header bytes, which is why the copy below starts at offset 10.
						resSize = ns.Read( resBytes, 0, resBytes.Length);
						countSize += resSize;

						if( resSize == 0)
						{
							_ms.Close();
							return false;
						}

						_ms.Write( resBytes, 0, resSize);
					}
					while( countSize < intHeaderSize );

					//受信全データ取得

					byte[] _dat = new byte[ intHeaderSize + 10 ];
					_dat = (byte[])_ms.ToArray();

					//ヘッダ分を削除しデータ部分を取得
					dataArray = new byte[intHeaderSize];
					Array.Copy( _dat, 10, dataArray, 0, intHeaderSize);
				}

				_ms.Close();
				return true;
			}
			catch(Exception)
			{
				return false;
			}

		}

		/// <summary>
		/// ジェネレータ出力をスタートする。
		/// </summary>
		/// <returns>0：成功 -1：失敗</returns>
		public int Run()
		{
			string cmd = "Run";

			if(!SendCmd(cmd)) 
				return -1;
			else 
				return 0;
		}

		/// <summary>
		/// ジェネレータ出力をストップする。
		/// </summary>
		/// <returns>0：成功 -1：失敗</returns>
		public int Stop()
		{
			if(!SendCmd("Stop"))
				return -1;
			else
			{				
				return 0;
			}
		}

		/// <summary>
		/// 計測の継続/中断を設定する
		/// </summary>
		/// <param name="flgAccept">true：継続 false：中止</param>
		/// <returns>0：成功　-1：失敗</returns>
		public int SetAcceptMode(bool flgAccept)
		{
			string cmd;
			if(!flgAccept)
			{
				// The flag only chooses between two values written to the same setting path.
				cmd = "SetSettingValue 010 089 212 3";
			}
			else
			{
				cmd = "SetSettingValue 010 089 212 2";
			}

			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// 計測を継続にセットする
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int Accept()
		{
			string cmd = "Accept";

			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// 計測を中新にセットする
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int Reject()
		{
			string cmd = "Reject";

			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// TIMEトリガのトリガコントロールを作成する
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int CreateResultTrig(int channel)
		{
			string cmd = "CreateResultEx 10 21 " + channel.ToString();
			
			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// トリガのトリガコントロールを削除する
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int DeleteResultTrig(int channel)
		{
			string cmd = "DeleteResultEx 10 21 "+ channel.ToString();
			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// トリガコントロールデータを取得する
		/// </summary>
		/// <param name="yData">yデータ</param>
		/// <returns></returns>
		public int GetResultTrig(int channel, out float[] yData)
		{
			string cmd = "GetResultEx 10 21 " + channel.ToString();
			if(!SendCmd(cmd))
			{
				yData = null;
				return -1;
			}
			else
			{
				// Uses RVEC, which NvResult fills only when the header's Complex field isn't 1, so
				// this expects a real-valued reply.
				NvResult nvData = new NvResult(dataArray);

				yData = nvData.RVEC.Data;
				return 0;
			}

		}

		/// <summary>
		/// コヒーレンスの結果コントロールを作成する
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int CreateResultCohs(int channel, int refChannel)
		{
			string cmd = "CreateResultEx 10 33 " + channel.ToString() + " " + refChannel.ToString();
			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// コヒーレンスの結果コントロールを削除する
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int DeleteResultExCohs(int channel, int refChannel)
		{
			string cmd = "DeleteResultEx 10 33 " + channel.ToString() + " " + refChannel.ToString();
			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// コヒーレンスの結果を取得する
		/// </summary>
		/// <param name="yData">yデータ</param>
		/// <returns>0：成功　-1：失敗</returns>
		public int GetResultCohs(int channel, int refChannel, out float[] yData)
		{
			string cmd = "GetResultEx 10 33 " + channel.ToString() + " " + refChannel.ToString();
			if(!SendCmd(cmd))
			{
				yData = null;
				return -1;
			}
			else
			{
				// Same real-valued expectation as GetResultTrig.
				NvResult nvData = new NvResult(dataArray);

				yData = nvData.RVEC.Data;
				return 0;
			}
		}

		/// <summary>
		/// Ｈ１の結果コントロールを作成する
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int CreateResultH1(int channel, int refChannel)
		{
			string cmd = "CreateResultEx 10 31 " + channel.ToString() + " " + refChannel.ToString();
			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// Ｈ１の結果コントロールを削除する
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int DeleteResultH1(int channel, int refChannel)
		{
			string cmd = "DeleteResultEx 10 31 " + channel.ToString() + " " + refChannel.ToString();
			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// H1の結果を取得する
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int GetResultH1(int channel, int refChannel, out float[] yDataReal, out float[] yDataImage)
		{
			string cmd = "GetResultEx 10 31 " + channel.ToString() + " " + refChannel.ToString();
			if(!SendCmd(cmd))
			{
				yDataReal = null;
				yDataImage = null;
				return -1;
			}
			else
			{
				NvResult nvData = new NvResult(dataArray);

				// CVEC interleaves real and imaginary parts: point 0 comes from cvecData[0] and
				// [1], point 1 from [2] and [3]; the loop runs HEAD.Size times, which matches the
				// 2*Size floats CVEC read.
				float[] cvecData = nvData.CVEC.Data;
				yDataReal = new float[nvData.HEAD.Size];
				yDataImage = new float[nvData.HEAD.Size];

				for(int i=0; i<nvData.HEAD.Size; i++)
				{
					yDataReal[i] = cvecData[i*2];
					yDataImage[i] = cvecData[i*2+1];
				}

				return 0;
			}
		}

		/// <summary>
		/// すべての結果コントロールを削除する
		/// </summary>
		/// <returns>0：成功　-1：失敗</returns>
		public int DeleteAllResults()
		{
			string cmd = "DeleteAllResultEx";

			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// 計測データのオーバーロードの有無を確認する。
		/// </summary>
		/// <param name="channel">チャンネル番号</param>
		/// <returns>0：正常　1：オーバーロード発生　-1：失敗</returns>
		public int CheckOverLoad(int channel)
		{
			string cmd = "GetStateValue 001 " + channel.ToString() + " 093";
			if(!SendCmd(cmd))
				return -1;
			else
			{
				// Decodes the payload, trims trailing NUL characters (new char[1] holds '\0'), and
				// compares it without regard to case against two overload phrases; any other text
				// counts as no overload.
				string _str = shiftJis.GetString(dataArray);
				char [] _sep=new char[1];
				string _info = _str.TrimEnd(_sep);
				if((_info.ToLower() == "overload detected") || (_info.ToLower() == "overload"))
					return 1;
				else
					return 0;
			}
		}

		/// <summary>
		/// FFT1の計測状態を取得する
		/// </summary>
		/// <returns></returns>
		public string CheckTrigStateFFT1()
		{
			string retStr = null;
			string cmd = "GetAnalyzerState 10 \"Trigger state\"";
			if(!SendCmd(cmd))
				return retStr;
			else
			{
				// Returns the reply text without trailing NULs, or null when the command fails.
				string _str = shiftJis.GetString(dataArray);
				char [] _sep=new char[1];
				retStr = _str.TrimEnd(_sep);
				return retStr;
			}
		}

		/// <summary>
		/// FFT1の平均化回数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetAverageNumberFFT1()
		{
			int average;
			string cmd = "GetSettingValue 10 361 81";
			if(!SendCmd(cmd))
				return -1;
			else
			{
				// Reads a 4-byte float at payload offset 7; the cast to int drops the fraction,
				// rounding toward zero.
				average = (int)BitConverter.ToSingle(dataArray, 7);
				return average;
			}
		}

		public int GetCurrentAverage()
		{
			int count;
			string cmd = "GetAnalyzerState 10 \"Count\"";
			if(!SendCmd(cmd))
				return -1;
			else
			{
				// Same float-to-int truncation, with the float at offset 0.
				count = (int)BitConverter.ToSingle(dataArray, 0);
				return count;
			}
		}

		/// <summary>
		/// 計測チャンネルの物理量を取得する。
		/// </summary>
		/// <param name="channel">チャンネル番号</param>
		/// <param name="physicalQuantity">チャンネルの物理量</param>
		/// <returns></returns>
		public int GetChannelPhysical(int channel, out string physicalQuantity)
		{
			string cmd = "GetSettingValue 001 " + channel.ToString() +" 204" ;
			if(!SendCmd(cmd))
			{
				physicalQuantity = null;
				return -1;
			}
			else
			{
				// The text starts after the first 11 payload bytes; trailing NULs are trimmed.
				byte[] _bytChannel = new byte[dataArray.Length-11];
				Array.Copy(dataArray, 11, _bytChannel, 0, _bytChannel.Length);
				string _str = shiftJis.GetString(_bytChannel);
				char [] _sep=new char[1];
				physicalQuantity = _str.TrimEnd(_sep);

				return 0;
			}
		}

		/// <summary>
		/// 指定したHCTのFFTソース情報を取得する
		/// </summary>
		/// <returns>0：正常終了　-1：失敗</returns>
		public int GetFftSource(int channel, out int input)
		{
			// Adds 500 to the channel number to build the setting path, so channel 3 queries path
			// 503.
			channel = channel + 500;

			string cmd = "GetSettingValue 010 "+ channel.ToString() +" 100";

			if(!SendCmd(cmd))
			{
				input = -1;
				return -1;
			}
			else
			{
				byte[] _bytChannel = new byte[dataArray.Length-11];
				Array.Copy(dataArray, 11, _bytChannel, 0, _bytChannel.Length);
				string _str = shiftJis.GetString(_bytChannel);
				char [] _sep=new char[1];
				string _info = _str.TrimEnd(_sep);
				
				// A "none" reply in any case gives -1; otherwise the number after the first '.' is
				// parsed, so a reply "x.3" gives 3.
				if(_info.ToLower() == "none")
					input = -1;
				else
				{
					input = int.Parse(( _info.Split('.') )[1]);
				}
				return 0;
			}
		}
		/// <summary>
		/// 指定したGeが出力についているクロスファンクションを取得する
		/// </summary>
		/// <returns></returns>
		public int[] GetCrossFunction(int refChannel)
		{
			int[] iaChannel;

			string cmd = "GetSettingValue 010 363 205";
			if(!SendCmd(cmd))
				return null;
			else
			{
				// The text starts after 7 payload bytes and holds entries separated by '|', each
				// made of two channel numbers separated by ';'.
				byte[] _bytChannel = new byte[dataArray.Length-7];
				Array.Copy(dataArray, 7, _bytChannel, 0, _bytChannel.Length);
				string _str = shiftJis.GetString(_bytChannel);
				char [] _sep=new char[1];
				string strFuncs = _str.TrimEnd(_sep);
				// An empty list returns an empty array, while null means the command failed.
				if(strFuncs == "")
					return iaChannel = new int[0];

				string[] stracFunctions = strFuncs.Split('|');//クロスファンクションの数だけ
				int iIndex = 0;
				int iChannnel1, iChannel2;
				// The first pass counts entries that contain refChannel so the array can be sized,
				// and the second fills it with the other channel of each match; with "1;2|3;1|4;5"
				// and refChannel 1 the result is {2, 3}.
				for(int i=0; i<stracFunctions.Length; i++)
				{
					iChannnel1 = int.Parse(( stracFunctions[i].Split(';') )[0]);
					iChannel2  = int.Parse(( stracFunctions[i].Split(';') )[1]);
					if((iChannnel1== refChannel)||(iChannel2  == refChannel))
						iIndex++;
				}
				iaChannel = new int[iIndex];

				iIndex = 0;
				for(int i=0; i<stracFunctions.Length; i++)
				{
					iChannnel1 = int.Parse(( stracFunctions[i].Split(';') )[0]);
					iChannel2  = int.Parse(( stracFunctions[i].Split(';') )[1]);
					if(iChannnel1== refChannel)
					{
						iaChannel[iIndex] = iChannel2;
						iIndex++;
					}
					else if(iChannel2  == refChannel)
					{
						iaChannel[iIndex] = iChannnel1;
						iIndex++;
					}
				}
				return iaChannel;
			}
		}

		/// <summary>
		/// TIMEトリガウィンドウ名一覧を取得する
		/// </summary>
		/// <param name="windowNames">ウィンドウ名の配列</param>
		/// <returns>0：正常終了　-1：異常</returns>
		public int GetTrigWindow(int channel, out string[] windowNames)
		{
			string cmd = "GetWindowList 10 21 " + channel.ToString();
			if(!SendCmd(cmd))
			{
				windowNames = null;
				return -1;
			}
			else
			{
				if(dataArray == null)
				{
					windowNames = new string[0];
					return 0;
				}

				// Splits the payload into NUL-terminated names, decodes each with code page 932,
				// joins them with tabs, trims the last tab and splits on tabs, so "ab\0c\0" gives
				// "ab" and "c". The do-while starts testing at the second byte of each name, so
				// every name takes at least one byte.
				int sp=0;
				string tmpStr="";
				while(sp<dataArray.Length)
				{
					int i=0;
					do
					{
						i++;
					}while(dataArray[i+sp]!=0);
					byte[] sa_tmp = new byte[i];
					for(int j=0; j<i; j++)
					{
						sa_tmp[j] =dataArray[j+sp];
					}
					sp=sp+i+1;

					tmpStr = tmpStr + Encoding.GetEncoding(932).GetString(sa_tmp) + "\t";
				}
				string[] strarr;
				tmpStr = tmpStr.TrimEnd( new char[]{'\t'} );
				strarr = tmpStr.Split( new char[]{'\t'} );

				windowNames = strarr;
				return 0;
			}
		}

		/// <summary>
		/// FRFのウィンドウ名一覧を取得する
		/// </summary>
		/// <param name="channel">レスポンスのchannel番号</param>
		/// <param name="refChannel">リファレンスchannel番号</param>
		/// <param name="windowNames">ウィンドウ名の配列</param>
		/// <returns></returns>
		public int GetFrfWindow(int channel, int refChannel, out string[] windowNames)
		{
			string cmd = "GetWindowList 10 31 " + channel.ToString() + " " + refChannel.ToString();
			if(!SendCmd(cmd))
			{
				windowNames = null;
				return -1;
			}
			else
			{
				if(dataArray == null)
				{
					windowNames = new string[0];
					return 0;
				}

				// Same NUL-separated name parsing as GetTrigWindow.
				int sp=0;
				string tmpStr="";
				while(sp<dataArray.Length)
				{
					int i=0;
					do
					{
						i++;
					}while(dataArray[i+sp]!=0);
					byte[] sa_tmp = new byte[i];
					for(int j=0; j<i; j++)
					{
						sa_tmp[j] =dataArray[j+sp];
					}
					sp=sp+i+1;

					tmpStr = tmpStr + Encoding.GetEncoding(932).GetString(sa_tmp) + "\t";
				}
				string[] strarr;
				tmpStr = tmpStr.TrimEnd( new char[]{'\t'} );
				strarr = tmpStr.Split( new char[]{'\t'} );

				windowNames = strarr;
				return 0;
			}
		}

		/// <summary>
		/// コヒーレンスのウィンドウ名一覧を取得する
		/// </summary>
		/// <param name="channel">レスポンスのchannel番号</param>
		/// <param name="refChannel">リファレンスchannel番号</param>
		/// <param name="windowNames">ウィンドウ名の配列</param>
		/// <returns></returns>
		public int GetCohsWindow(int channel, int refChannel, out string[] windowNames)
		{
			string cmd = "GetWindowList 10 33 " + channel.ToString() + " " + refChannel.ToString();
			if(!SendCmd(cmd))
			{
				windowNames = null;
				return -1;
			}
			else
			{
				if(dataArray == null)
				{
					windowNames = new string[0];
					return 0;
				}

				// Same NUL-separated name parsing as GetTrigWindow.
				int sp=0;
				string tmpStr="";
				while(sp<dataArray.Length)
				{
					int i=0;
					do
					{
						i++;
					}while(dataArray[i+sp]!=0);
					byte[] sa_tmp = new byte[i];
					for(int j=0; j<i; j++)
					{
						sa_tmp[j] =dataArray[j+sp];
					}
					sp=sp+i+1;

					tmpStr = tmpStr + Encoding.GetEncoding(932).GetString(sa_tmp) + "\t";
				}
				string[] strarr;
				tmpStr = tmpStr.TrimEnd( new char[]{'\t'} );
				strarr = tmpStr.Split( new char[]{'\t'} );

				windowNames = strarr;
				return 0;
			}
		}

		/// <summary>
		/// 最大値マーカーを打つ
		/// </summary>
		/// <returns>0：正常</returns>
		public int AddMaxMaker(string windowName, double threshold, double absThreshold, int peakNumber, int channel, int rerChannel)
		{
			// The thresholds are formatted with double.ToString in the current culture and placed
			// between the window name and the peak count.
			string cmd = "AddMaxMarker " +  windowName + " " + threshold.ToString() + " " + absThreshold.ToString() + " " + peakNumber.ToString()+ "  ";
			if(!SendCmd(cmd))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// フロントエンドの入力チャンネル数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetFrontendNumberInput()
		{
			int iRet = -1;
			string cmd = "GetInputInfo 1";
			if(!SendCmd(cmd))
				return iRet;
			else
			{
				// The count is a 2-byte integer at payload offset 0.
				iRet = BitConverter.ToInt16(dataArray, 0);
				return iRet;
			}
		}

		/// <summary>
		/// FFT1のチャンネル数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetFfftNumberChannel()
		{
			int iRet = -1;
			string cmd = "GetInputInfo 10"; 
			if(!SendCmd(cmd))
				return iRet;
			else
			{
				// Same 2-byte integer at payload offset 0 as GetFrontendNumberInput.
				iRet = BitConverter.ToInt16(dataArray, 0);
				return iRet;
			}
		}

		/// <summary>
		/// FFT1の分解能を取得する
		/// </summary>
		/// <returns></returns>
		public float GetFftResolution()
		{
			float fRet = -1;
			string cmd = "GetSettingValue 10 363 365";
			if(!SendCmd(cmd))
				return -1;
			else
			{
				// Reads a 4-byte float at payload offset 7, the same offset GetAverageNumberFFT1
				// uses.
				fRet = BitConverter.ToSingle(dataArray, 7);

				return fRet;
			}
		}
	}
}
