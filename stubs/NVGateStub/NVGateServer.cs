// NVGate の代役（スタンドイン）。
// 本物の OROS NVGate（と後ろの解析器）はここでは手に入らないため、NVGateManager が TCP で送るコマンドに
// シナリオファイルの値で答える小さなサーバー。127.0.0.1 だけで待ち受ける。
// 起動: mono NVGateStub.exe PORT SCENARIO
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace NVGateStub
{
	/// <summary>
	/// シナリオの打撃ひとつ分
	/// </summary>
	class Hit
	{
		public float[] Hammer = new float[0];								//ハンマーの時間信号
		public Dictionary<int, float[]> H1 = new Dictionary<int, float[]>();	//FFTチャネルごとのH1（実部・虚部の交互）
		public Dictionary<int, float[]> Cohs = new Dictionary<int, float[]>();	//FFTチャネルごとのコヒーレンス
		public List<int> Overloads = new List<int>();						//オーバーロードした入力チャネル
	}

	/// <summary>
	/// NVGate の代役のサーバー
	/// </summary>
	public class NVGateServer
	{
		private List<string> inputs = new List<string>();		//入力チャネルの物理量（入力1から）
		private List<string> ffts = new List<string>();		//FFTチャネルのソース（FFT1から）
		private string cross = "";							//クロスファンクション
		private float resolution = 1;						//分解能
		private float averages = 1;							//平均化回数
		private Dictionary<string, List<string>> windows = new Dictionary<string, List<string>>();	//結果ごとのウィンドウ名
		private List<Hit> hits = new List<Hit>();

		private HashSet<string> results = new HashSet<string>();	//作成された結果
		private bool armed;			//トリガ待ち受け中
		private bool waitingNext;	//次のトリガ状態の問い合わせで Waiting を返す
		private int fired;			//発生した打撃の数
		private int count;			//採用された平均化の数

		private TcpListener listener;
		private Encoding shiftJis = Encoding.GetEncoding(932);

		public static int Main(string[] args)
		{
			NVGateServer server = new NVGateServer(File.ReadAllText(args[1]));
			server.Start(int.Parse(args[0]));
			Console.WriteLine("NVGate の代役: 127.0.0.1:" + args[0]);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		/// <summary>
		/// シナリオを読む
		/// </summary>
		public NVGateServer(string scenario)
		{
			Hit hit = null;
			foreach (string raw in scenario.Split('\n'))
			{
				string[] t = raw.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (t.Length == 0 || t[0].StartsWith("#")) continue;
				switch (t[0])
				{
					case "input": inputs.Add(t[1]); break;
					case "fft": ffts.Add(t[1]); break;
					case "cross": cross = t[1]; break;
					case "resolution": resolution = Floats(t, 1)[0]; break;
					case "averages": averages = Floats(t, 1)[0]; break;
					case "window":
						string key = Key(t, 1, t.Length - 1);
						if (!windows.ContainsKey(key)) windows[key] = new List<string>();
						windows[key].Add(t[t.Length - 1]);
						break;
					case "hit": hit = new Hit(); hits.Add(hit); break;
					case "hammer": hit.Hammer = Floats(t, 1); break;
					case "h1": hit.H1[int.Parse(t[1])] = Floats(t, 2); break;
					case "cohs": hit.Cohs[int.Parse(t[1])] = Floats(t, 2); break;
					case "overload": foreach (float ch in Floats(t, 1)) hit.Overloads.Add((int)ch); break;
					default: throw new FormatException("シナリオの行が読めません: " + raw);
				}
			}
		}

		/// <summary>
		/// 待ち受けを始める。port が 0 なら空いているポートを使う
		/// </summary>
		/// <returns>待ち受けているポート</returns>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Thread th = new Thread(Serve);
			th.IsBackground = true;
			th.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop()
		{
			listener.Stop();
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					using (NetworkStream ns = client.GetStream())
					{
						StreamReader reader = new StreamReader(ns, shiftJis);
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							byte[] data = Answer(line);
							byte[] answer = Prefix(data ?? new byte[0], 10);	//ヘッダ10byte＋データ
							Encoding.ASCII.GetBytes(data == null ? "1000000000" : "0" + data.Length.ToString("D9")).CopyTo(answer, 0);
							ns.Write(answer, 0, answer.Length);
						}
					}
				}
			}
			catch (Exception)
			{
				//Stop で待ち受けを閉じた
			}
		}

		/// <summary>
		/// コマンドひとつに答える
		/// </summary>
		/// <returns>答えのデータ　null：失敗</returns>
		private byte[] Answer(string line)
		{
			List<string> t = new List<string>();
			foreach (Match m in Regex.Matches(line, "\"[^\"]*\"|\\S+")) t.Add(m.Value.Trim('"'));
			if (t.Count == 0) return null;
			byte[] ok = new byte[0];
			try
			{
				string key = Key(t.ToArray(), 1, t.Count);
				Hit hit = hits.Count > 0 ? hits[Math.Max(fired - 1, 0)] : new Hit();	//まだ打撃がなければ最初の打撃
				switch (t[0])
				{
					case "Run": armed = true; waitingNext = true; fired = 0; count = 0; return ok;
					case "Stop": armed = false; return ok;
					case "Accept": count++; return ok;
					case "Reject": return ok;
					case "SetSettingValue": return key == "10 89 212 2" || key == "10 89 212 3" ? ok : null;
					case "CreateResultEx": results.Add(key); return ok;
					case "DeleteResultEx": return results.Remove(key) ? ok : null;
					case "DeleteAllResultEx": results.Clear(); return ok;
					case "GetResultEx":
						if (!results.Contains(key)) return null;
						int ch = int.Parse(t[3]);
						if (t[2] == "21") return Result(hit.Hammer, false);
						return t[2] == "31" ? Result(hit.H1[ch], true) : Result(hit.Cohs[ch], false);
					case "GetInputInfo": return BitConverter.GetBytes((short)(key == "1" ? inputs.Count : ffts.Count));
					case "GetSettingValue": return Setting(key.Split(' '));
					case "GetStateValue":
						return Text(hit.Overloads.Contains(int.Parse(t[2])) ? "Overload detected" : "No overload", 0);
					case "GetAnalyzerState":
						if (t[2] == "Count") return BitConverter.GetBytes((float)count);
						return Text(TriggerState(), 0);
					case "GetWindowList":
						key = Key(t.ToArray(), 2, t.Count);	//解析器の番号(10)を除く
						if (!windows.ContainsKey(key)) return ok;
						return Text(string.Join("\0", windows[key]), 0);
					case "AddMaxMarker":
						foreach (List<string> names in windows.Values) if (names.Contains(t[1])) return ok;
						return null;
				}
			}
			catch (Exception)
			{
				//シナリオにないものを問われた
			}
			return null;
		}

		/// <summary>
		/// GetSettingValue に答える
		/// </summary>
		private byte[] Setting(string[] k)
		{
			int module = int.Parse(k[0]), param = int.Parse(k[1]), setting = int.Parse(k[2]);
			if (module == 1 && setting == 204) return Text(inputs[param - 1], 11);
			if (module == 10 && setting == 100) return Text(ffts[param - 501], 11);
			if (module == 10 && param == 363 && setting == 205) return Text(cross, 7);
			if (module == 10 && param == 361 && setting == 81) return Prefix(BitConverter.GetBytes(averages), 7);
			if (module == 10 && param == 363 && setting == 365) return Prefix(BitConverter.GetBytes(resolution), 7);
			return null;
		}

		/// <summary>
		/// トリガ状態：待ち受け中は Waiting と Triggered を交互に返し、Triggered で次の打撃を発生させる
		/// </summary>
		private string TriggerState()
		{
			if (!armed) return "Stopped";
			if (waitingNext || fired == hits.Count)
			{
				waitingNext = false;
				return "Waiting";
			}
			fired++;
			waitingNext = true;
			return "Triggered";
		}

		/// <summary>
		/// 結果を HEAD・XREG・RVEC/CVEC のブロックにする
		/// </summary>
		private byte[] Result(float[] data, bool complex)
		{
			int n = complex ? data.Length / 2 : data.Length;
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			Block(w, "HEAD", b => { b.Write((short)2); b.Write(n); b.Write((short)2); b.Write((short)(complex ? 1 : 0)); b.Write((short)1); b.Write(new byte[4]); });
			Block(w, "XREG", b => { b.Write(0f); b.Write((n - 1) * resolution); b.Write((short)0); b.Write(new byte[3]); });
			Block(w, complex ? "CVEC" : "RVEC", b =>
			{
				b.Write(new byte[complex ? 16 : 8]);	//最小・最大（読まれないので0）
				foreach (float v in data) b.Write(v);
			});
			return ms.ToArray();
		}

		/// <summary>
		/// ブロック：ID(4byte)・バージョン(Int16)・ブロックサイズ(Int32)・中身
		/// </summary>
		private static void Block(BinaryWriter w, string id, Action<BinaryWriter> body)
		{
			MemoryStream ms = new MemoryStream();
			body(new BinaryWriter(ms));
			w.Write(Encoding.ASCII.GetBytes(id));
			w.Write((short)1);
			w.Write((int)ms.Length);
			w.Write(ms.ToArray());
		}

		private byte[] Text(string s, int prefix)
		{
			return Prefix(shiftJis.GetBytes(s + "\0"), prefix);
		}

		private static byte[] Prefix(byte[] data, int prefix)
		{
			byte[] r = new byte[prefix + data.Length];
			Array.Copy(data, 0, r, prefix, data.Length);
			return r;
		}

		/// <summary>
		/// 引数を "10 31 2 1" の形にそろえる（"010" も 10 とする）
		/// </summary>
		private static string Key(string[] t, int from, int to)
		{
			List<string> k = new List<string>();
			int v;
			for (int i = from; i < to; i++) k.Add(int.TryParse(t[i], out v) ? v.ToString() : t[i]);
			return string.Join(" ", k);
		}

		private static float[] Floats(string[] t, int from)
		{
			float[] r = new float[t.Length - from];
			for (int i = from; i < t.Length; i++) r[i - from] = float.Parse(t[i], CultureInfo.InvariantCulture);
			return r;
		}
	}
}
