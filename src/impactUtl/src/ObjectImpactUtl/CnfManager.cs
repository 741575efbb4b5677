/*
 * Holds the checker settings as plain properties, with defaults set in the constructor. The second
 * ImpactUtl constructor copies the channel check arrays, check count, hysteresis and frequency
 * bounds from it. The two boolean arrays are passed as references, so ImpactUtl and this object
 * then share the same array instances.
 */
namespace ImpactUtl
{
	/// <summary>
	/// nvTuningTechから設定情報を取得するクラス
	/// </summary>
	public class CnfManager
	{
		private bool[] chOlChecks;	//見る対象としてチェックにしているOL入力チャネル
		private bool[] chCohsChecks;	//見る対象としてチェックにしているCohs入力チャネル
		private int cohsCheckNumber;	//Cohsを何点チェックするか
		private float hysteresis;	//ヒステリシス([db])
		private bool topFlg;	//最前面表示
		private bool isDefault;	//デフォルト保存

		private bool olChecckBox;	//アンペア表記
		private bool impactCheckBox;	//インパルスチェッカボックス枠
		private bool cohsCheckBox;	//Cohsチェッカボックス枠
		private bool soundCheckBox;	//サウンド
		
		private decimal cohsNumeric;	//Cohsのナンネリック
		private float minFreqency;	//周波数チェック下限
		private float maxFreqency;	//周波数チェック上限
		private float threshold;	//閾値
		private int cohsCheckMethod;


//******************************アクセサー***************************

		public bool[] ChOlChecks { get { return chOlChecks; } set { chOlChecks = value; } }
		public bool[] ChCohsChecks { get { return chCohsChecks; } set { chCohsChecks = value; } }
		public int CohsCheckNumber { get { return cohsCheckNumber; } set { cohsCheckNumber = value; } }
		public float Hysteresis { get { return hysteresis; } set { hysteresis = value; } }
		public bool TopFlg { get { return topFlg; } set { topFlg = value; } }
		public bool IsDefault { get { return isDefault; } set { isDefault = value; } }
		public bool OlCheckBox { get { return olChecckBox; } set { olChecckBox = value; } }
		public bool ImpactCheckBox { get { return impactCheckBox; } set { impactCheckBox = value; } }
		public bool CohsCheckBox { get { return cohsCheckBox; } set { cohsCheckBox = value; } }
		public bool SoundCheckBox { get { return soundCheckBox; } set { soundCheckBox = value; } }
		public decimal CohsNumeric { get { return cohsNumeric; } set { cohsNumeric = value; } }
		public float MinFreqeuncy { get { return minFreqency; } set { minFreqency = value; } }
		public float MaxFrequency { get { return maxFreqency; } set { maxFreqency = value; } }
		public float Threshold { get { return threshold; } set { threshold = value; } }
		public int CohsCheckMethod { get { return cohsCheckMethod; } set { cohsCheckMethod = value; } }


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CnfManager()
		{
			// These arrays have 33 entries each, and ImpactUtl indexes them directly by input
			// channel number. Every channel starts checked, so all overload and coherence results
			// count until an entry is cleared.
			ChOlChecks = new bool[33];
			ChCohsChecks = new bool[33];
			for (int i = 0; i < ChOlChecks.Length; i++)
			{
				ChOlChecks[i] = true;
				ChCohsChecks[i] = true;
			}

			CohsCheckNumber = 3;
			// This value is in dB. CheckCohs turns it into the amplitude factor 10^(dB/20), so 5
			// dB gives about 1.778, and a peak's edges lie where the magnitude drops under roughly
			// 56% of its top.
			Hysteresis = 5.00f;

			olChecckBox = true;
			impactCheckBox = true;
			cohsCheckBox = false;
			soundCheckBox = false;
			
			cohsNumeric = 90;
			topFlg = true;
			isDefault = false;
			minFreqency = 0.00f;
			// These bounds are in Hz. The checks divide them by the FFT resolution to get bin
			// indices, e.g. 20000 Hz at 12.5 Hz per bin is bin 1600.
			maxFreqency = 20000.00f;
			// The checks compare this against coherence times 100, so 90 means a coherence of at
			// least 0.9 passes.
			threshold = 90.00f;
			cohsCheckMethod = 0;
		}
	}
}
