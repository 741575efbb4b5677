/*
 * Drives an NVGate analyzer through NvDrive.NVGateManager to judge impact hammer hits. It locates
 * the hammer and response channels, creates and deletes trigger, H1 and coherence results, and
 * polls the FFT trigger state. It then checks each hit for overloads, a double hammer strike and
 * low coherence. GetInputsInfo must succeed first, because almost every other method reads the
 * hammerChannel and resChannels it fills. The overload and coherence checks index the check arrays
 * by input channel, so those arrays must be set first, by the CnfManager constructor or the
 * properties. Methods return 0 for success and negative codes for failed analyzer calls, and some
 * use positive values for a second outcome.
 */
using System;
using System.Collections;

namespace ImpactUtl
{//OL,IForCohsはチェックされたCHのみ判定するもの＆Impact２重叩き（ハンマー３回叩いた時）エラー検出クラス
	class ImpactUtl
	{
		private NvDrive.NVGateManager nvGate;

		private ChannelInfo hammerChannel;	//ハンマーのチャネル
		private ChannelInfo[] resChannels;	//レスポンスのチャネル
		/// <summary>
		/// These are the upper bounds of the 1-based channel loops in GetInputsInfo, which sets
		/// both.
		/// </summary>
		private int maxInput;	//入力の最大チャネル数
		private int maxFftChannel;	//FFTチャネルの最大チャネル数
		private int cohsCheckNum;	//Cohsを何点Checkするか
		private float hysteresis;	//ヒステリシス
		private float maxFrequency;	//周波数チェックの上限
		private float minFrequency;	//周波数チェックの下限
		private float threshold;	//Cohsの閾値
		/// <summary>
		/// Only CheckFrfWindow fills this, with the response FFT channels whose FRF has a window.
		/// </summary>
		private int[] frfWindowChannel;	//周波数窓のあるFFTChannel
		/// <summary>
		/// Indexed by InputChannel; an entry of false hides that channel's result in CheckOverload,
		/// CheckCohs and CheckCohsByMinimum.
		/// </summary>
		private bool[] checkOlChs;	//OLChecksの配列
		private bool[] checkCohsChs;	//CohsChecksの配列

//アクセサー
		public ChannelInfo HammerChannel { get { return hammerChannel; } }
		public ChannelInfo[] ResChannels { get { return resChannels; } }
		public int[] FrfWindowChannel { get { return frfWindowChannel; } }
		public int CohsCheckNum { get { return cohsCheckNum; } set { cohsCheckNum = value; } }
		public float Hysteresis { get { return hysteresis; } set { hysteresis = value; } }
		public float MaxFrequency { get { return maxFrequency; } set { maxFrequency = value; } }
		public float MinFrequency { get { return minFrequency; } set { minFrequency = value; } }
		public float Threshold { get { return threshold; } set { threshold = value; } }
		public bool[] CheckOlChs { get { return checkOlChs; } set { checkOlChs = value; } }
		public bool[] CheckCohsChs { get { return checkCohsChs; } set { checkCohsChs = value; } }


//コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="nvGate">nvGateManager</param>
		public ImpactUtl(NvDrive.NVGateManager nvGate)
		{
			// This constructor leaves the check arrays null, so the CheckOlChs and CheckCohsChs
			// setters must be used before the overload or coherence checks, which index them.
			this.nvGate = nvGate;
		}

		public ImpactUtl(NvDrive.NVGateManager nvGate ,CnfManager cf)
		{
			this.nvGate = nvGate;
			checkOlChs = cf.ChOlChecks;
			checkCohsChs = cf.ChCohsChecks;
			cohsCheckNum = cf.CohsCheckNumber;
			hysteresis = cf.Hysteresis;
			maxFrequency = cf.MaxFrequency;
			minFrequency = cf.MinFreqeuncy;
		}


//**********************************【メソッド】**********************************

/// <summary>
/// 各チャネルを取得する(Ok)
/// </summary>
/// <returns></returns>
public int GetInputsInfo()
{
	// Both start at -1 to mean not found, and each is replaced by the first matching channel
	// number.
	int hc = -1;	//ハンマーの入力チャネル
	int hfc = -1;	//ハンマーのFFTチャネル
	
	this.maxInput = nvGate.GetFrontendNumberInput();													//入力の最大チャネル数
	// Return codes: -6 and -7 when a channel count can't be read, -1 and -2 when a name or FFT
	// source can't be read, -8 when no input is named force, -3 when no FFT channel takes the
	// hammer input, -4 without cross functions, -5 when a response source can't be read.
	if (this.maxInput == -1) { return -6; }
	this.maxFftChannel = nvGate.GetFfftNumberChannel();													//FFTチャネルの最大チャネル数
	if (this.maxFftChannel == -1) { return -7; }

	// Channels run from 1 to maxInput inclusive. The first one whose physical name is "force" in
	// any letter case becomes the hammer, and later ones are ignored.
	for (int i = 1; i < this.maxInput + 1; i++)																	//入力数番分
	{
		string strpName = "";																					//CH名
		if (nvGate.GetChannelPhysical(i, out strpName) < 0) return -1;									//CH名を取得
		if (strpName.ToLower() == "force")													//CH名が"FORCE"だったら
		{
			hc = i;																								//ハンマーの入力チャネルにする
			break;
		}
	}
	if (hc == -1) { return -8; }														//ハンマーの入力チャネルが-1だったらエラー

	int fftCh;																								//FFTChナンバー
	
	for (int i = 1; i < this.maxFftChannel + 1; i++)
	{
		// GetFftSource gives the input channel that feeds FFT channel i, so a match finds the FFT
		// channel processing the hammer.
		if (nvGate.GetFftSource(i, out fftCh) < 0) return -2;												//FFTチャネルを入力チャネルのfftチャネルに変換
		if (fftCh == hc)																					//もしFFT変換したハンマーチャネルだったら
		{
			hfc = i;																						//ハンマーのFFTチャネルにする
			break;
		}
	}
	if (hfc == -1) { return -3; }														//ハンマーのFFTチャネルが-1ならエラー

	this.hammerChannel = new ChannelInfo(hfc, hc);															//ハンマーチャネルをnewする


	// Each cross function of the hammer FFT channel names a response FFT channel, and its source
	// input is looked up so every response carries both numbers. A failure part way leaves null
	// entries after the failing index.
	int[] crossFunction = nvGate.GetCrossFunction(this.hammerChannel.FftChannel);						//クロス関数を取得する
	if (crossFunction == null) return -4;
	resChannels = new ChannelInfo[crossFunction.Length];												//クロス関数の数だけnewしておく(レスポンスの数分)

	for (int i = 0; i < crossFunction.Length; i++)															//クロス関数の数だけ
	{
		if (nvGate.GetFftSource(crossFunction[i], out fftCh) < 0) return -5;								//FFTチャネルを入力チャネルに変換
		resChannels[i] = new ChannelInfo(crossFunction[i], fftCh);											//レスポンスチャネルをnewして入力チャネル番号をセットしていく
	}

	return 0;
}

/// <summary>
/// Resultをつくる
/// </summary>
/// <returns></returns>
public int CreateResults()
{
	// Results are built in three passes: the trigger, then H1 for every response, then coherence
	// for every response. The first failure returns -1, -2 or -3, and results already created stay
	// in place.
	if(nvGate.CreateResultTrig(this.hammerChannel.FftChannel) < 0) return -1;										//Resultトリグを作成する
	for (int i = 0; i < this.resChannels.Length; i++)														//レスポンスの数だけ
	{
		if (nvGate.CreateResultH1(this.resChannels[i].FftChannel, this.hammerChannel.FftChannel) < 0) return -2;	//ResultのH1を作成する(FFTチャネルナンバーが必要みたい)
	}
	for (int i = 0; i < this.resChannels.Length; i++)														//レスポンスの数だけ
	{
		if (nvGate.CreateResultCohs(this.resChannels[i].FftChannel, this.hammerChannel.FftChannel) < 0) return -3;	//ResultのCohsを作成する(FFTチャネルナンバーが必要みたい)
	}

	return 0;
}


/// <summary>
/// Impact中のResultを削除する(Ok)
/// </summary>
/// <param name="isAll">すべてのResultを削除する場合true</param>
/// <returns>成功:0　失敗:-1,-3</returns>
public int DeleteResults(bool isAll)
{
	// With isAll every result is deleted; otherwise only this hammer's trigger, H1 and coherence
	// results are. In the second case only the coherence deletions can change the return code, to
	// -3.
	if(isAll)																								//isAllがtrueなら
	{
		if (nvGate.DeleteAllResults() < 0) return -1;									//すべてのResultを削除する
	}
	else
	{
		nvGate.DeleteResultTrig(this.hammerChannel.FftChannel);			//ハンマートリグのResultを削除する

		for (int i = 0; i < this.resChannels.Length; i++) 													//レスポンスの数だけ
		{
			nvGate.DeleteResultH1(this.resChannels[i].FftChannel, this.hammerChannel.FftChannel); //レスポンスのResultを削除する
		}

		for (int i = 0; i < this.resChannels.Length; i++)													//レスポンスの数だけ
		{
			if (nvGate.DeleteResultExCohs(this.resChannels[i].FftChannel, this.hammerChannel.FftChannel) < 0) return -3;//レスポンスのResultを削除する
		}
	}
	
	return 0;

}


/// <summary>
/// トリガー待機状態を取得するまでループする(Ok)
/// </summary>
public int WaitTrigWaiting()
{
	bool loop = true;
	while (loop)
	{
		// Polls every 100 ms on the calling thread until the FFT1 trigger state reads "waiting" in
		// any letter case. It has no time limit, and a null state ends the wait with -1.
		System.Threading.Thread.Sleep(100);
		string trigState = nvGate.CheckTrigStateFFT1();
		if(trigState != null)
		{
			if(trigState.ToLower() == "waiting")							//トリガー待機状態になったら
			{
				loop = false;
			}
		}
		else
		{
			return -1;																		//もしNGだったらエラーかえす
		}
	}
	return 0;
}

/// <summary>
/// トリガー待機状態が終わるまでループする(Ok)
/// </summary>
public int WaitTrigNotWaiting()
{
	bool loop = true;

	while (loop)
	{
		// This mirrors WaitTrigWaiting: any state other than "waiting" ends the loop. Calling the
		// two in order therefore waits for the trigger to arm and then to leave that state.
		System.Threading.Thread.Sleep(100);
		string trigState = nvGate.CheckTrigStateFFT1();
		if(trigState != null)
		{
			if(trigState.ToLower() != "waiting")							//トリガー待機状態が終わったら
			{
				loop = false;
			}
		}
		else
		{
			return -1;											//もしNGだったらエラーかえす
		}
	}
	return 0;
}


/// <summary>
/// オーバーロードのチェック(Ok)
/// </summary>
/// <param name="overloads">オーバーロードの値を格納する配列</param>
/// <returns>成功:0　失敗:-1</returns> 
public int CheckOverload(out int[] overloads)
{
	// Slot i holds response i and the last slot holds the hammer. A slot gets the channel's input
	// number when overloaded, 0 otherwise, and -1 where a query failed, with later slots left 0.
	// E.g. responses on inputs 2 and 3, the hammer on input 1, and only input 3 overloaded give
	// {0, 3, 0}.
	overloads = new int[this.resChannels.Length + 1];												//ハンマー＋レスポンスの数分だけオーバーロードの配列newしておく
	int val;																						//オーバーロードの値(１～５とか)

	for (int i = 0; i < this.resChannels.Length; i++)												//レスポンスの数だけ繰り返す
	{
		if ((val = nvGate.CheckOverLoad(resChannels[i].InputChannel)) < 0) { overloads[i] = -1; return -1; }	//オーバーロード値を取得して確認する
		if(val > 0)																					//もしオーバーロードしてたら
		{
			overloads[i] = resChannels[i].InputChannel;												//オーバーロードの配列にオーバーロードしたチャネルのInputChannelを格納する
		}																						
		else																						//してなかったら
		{
			overloads[i] = 0;																		//何か値をセットしておく
		}
		// Unchecked responses are still queried, so their query failure still returns -1, but
		// their slot is forced to 0.
		if(this.checkOlChs[resChannels[i].InputChannel] == false)									//OLチェックの配列のCHにtrueがあるか(チェックされているか)
		{
			overloads[i] = 0;
		}																			
	}

	// The hammer is queried only when its input channel is checked; otherwise its slot is 0.
	if(checkOlChs[hammerChannel.InputChannel] == true)												//OLチェックの配列のCHにtrueがあるか(チェックされているか)
	{
		if ((val = nvGate.CheckOverLoad(hammerChannel.InputChannel)) < 0) { overloads[this.resChannels.Length] = -1; return -1; }	//ハンマートリガのオーバーロードをチェックする
		if(val > 0)																					//もしオーバーロードしてたら
		{
			overloads[this.resChannels.Length] = hammerChannel.InputChannel;						//オーバーロードの配列の最終要素にハンマーチャネルのInputChannelをセットする
		}
		else																						//もしオーバーロードしてなかったら
		{
			overloads[this.resChannels.Length] = 0;													//何か値をセットしておく
		}
	}
	else
	{
		overloads[this.resChannels.Length] = 0;														//オーバーロードの配列の最終要素に0をセットする
	}
	return 0;
}


/// <summary>
/// ハンマーが２回叩かれていないか確認する(Ok)
/// </summary>
/// <returns>２回叩き:1　正常:0　失敗:-1</returns>
public int CheckDblHammer()
{
	// Finds the largest trigger sample, max, and a second value, max2, taken only from samples
	// outside the 19 that follow each rise of max. The old max becomes a max2 candidate only when
	// the new rise comes at least 20 samples after the previous one. Returns 0 only when max is
	// over 20 times max2 and at least 19 samples follow it, otherwise 1, and -1 when the data
	// can't be read.
	float[] hammer;																		//ハンマーのデータを格納する配列
	float max = 0;																		//最大値
	float max2 = 0;																	//2番目に大きい値を格納する変数
	int search = 0;
	if (nvGate.GetResultTrig(this.hammerChannel.FftChannel, out hammer) < 0) return -1;
	for (int j = 0; j < hammer.Length; j++)												//ハンマーの配列の数だけ
	{
		if (max < hammer[j])															//もしmaxの値より大きかったら
		{
			if(search == 0)
			{
				max2 = max;																//最大値を2番目に大きい値に代入する
			}
			max = hammer[j];															//最大値に現在の配列の値をセットする
			search = 20;
		}
		else
		{
			if(max2 < hammer[j] && search == 0)
			{
				max2 = hammer[j];
			}
		}
		if(search != 0)
			search--;
	}

	// E.g. a hit peaking at 10.0 with a later bounce of 0.6 gives 10 < 12, so the result is 1; a
	// bounce of 0.4 gives 10 > 8, so the result is 0. Data with no positive sample leaves max at 0
	// and returns 1.
	if (max > 20 * max2 && search == 0)											//もし最大値が2番目の値の20倍より大きかったら正常
	{
		return 0;
	}

	return 1;
}


/// <summary>
/// コヒーレンスが規定値以下になっていないかを判断する
/// </summary>
/// <param name="cis">コヒーレンス情報</param>
/// <returns>コヒーレンス情報</returns>
public int CheckCohs(out CohsInfo[] cis)
{
	// For each response this takes the H1 magnitude, finds up to cohsCheckNum peaks in it with
	// SearchMax, then reads the coherence at those peak bins. The coherence array reuses y, so
	// both results must share the same bin layout. A failed read returns -2, -4, -5 or -7 and
	// leaves later entries of cis null.
	cis = new CohsInfo[this.resChannels.Length];										//コヒーレンスの情報を格納する配列

	for (int i = 0; i < this.resChannels.Length; i++)									//レスポンスの数だけ
	{
		System.Threading.Thread.Sleep(10);
		float[] hus,hvs,y;																//h1unknown,h1verysignal,y軸のデータ
		int[] maxIndexs;																//最大値のIndexを格納する配列
		float[] xs;																		//使わない変数…
		if (nvGate.GetResultH1(this.resChannels[i].FftChannel, this.hammerChannel.FftChannel, out hus, out hvs) < 0) return -2;	//h1のデータを取得する
		if (GetMagunitudeSpc(hus, hvs, out y) < 0) return -4;							//大きさを求める
		// Converts the dB hysteresis to an amplitude ratio, e.g. 5 dB gives 10^0.25 ≈ 1.778.
		float hiss = (float)Math.Pow(10, hysteresis/20);								//ヒステリシスを求める
		if (SearchMax(y, 0, hiss, cohsCheckNum, out maxIndexs, out xs) < 0) return -5;	//ピークをSearchMaxで求める
		if (nvGate.GetResultCohs(this.resChannels[i].FftChannel, this.hammerChannel.FftChannel, out y) < 0) return -7; //コヒーレンスをy軸にする

		float[] cs = new float[maxIndexs.Length];										//コヒーレンスの値を格納する配列
		cis[i] = new CohsInfo();														//コヒーレンスの情報のクラスをnewしておく


		for (int j = 0; j < maxIndexs.Length; j++)										//前にとった最大値の数だけループする
		{
			cs[j] = y[maxIndexs[j]];													//まず、コヒーレンスの値を格納しておく

			// Pass starts true and is rewritten only while still true. One peak with coherence*100
			// below threshold therefore fails the response for good, e.g. 0.89 against a threshold
			// of 90.
			if (cis[i].Pass == true)														//もしチェックがtrueだったら(はじめから)
			{
				if (y[maxIndexs[j]] * 100 >= threshold)									//もしコヒーレンスの値が規定値より大きかったら
				{
					cis[i].Pass = true;													//チェックをtrueにする
				}
				else																	//もし規定値以下だったら
				{
					cis[i].Pass = false;												//チェックをfalseにする
				}
			}
		}
		// Unchecked channels always pass, but their peak bins and coherence values are still
		// stored.
		if (this.checkCohsChs[resChannels[i].InputChannel] == false)					//コヒーレンスチェックの配列のCHにfalseがあるか(チェックされていないか)
		{
			cis[i].Pass = true;
		}
					
		cis[i].ResChannel = this.resChannels[i];										//コヒーレンス情報のレスポンスチャネルにレスポンスのチャンネル情報を設定する
		cis[i].CohsX = maxIndexs;														//コヒーレンス情報のX軸にその時のピークのインデックスの配列を格納する
		cis[i].CohsY = cs;																//コヒーレンス情報のY軸のコヒーレンスの値を格納する
	}
	return 0;
}


/// <summary>
/// コヒーレンスを最小値によってCheckする(Ok)
/// </summary>
/// <param name="cis"></param>
/// <returns>コヒーレンス情報</returns>
public int CheckCohsByMinimum(out CohsInfo[] cis)
{
	cis = new CohsInfo[this.resChannels.Length];										//コヒーレンスの情報を格納する配列

	// Returns -92 when the resolution is negative and -91 when a coherence read fails.
	float resol = nvGate.GetFftResolution();											//X軸の間隔を取得する
	if (resol < 0) return -92;

	// k rounds the lower bound up and l truncates the upper one, e.g. 100 Hz to 1000 Hz at 1.25 Hz
	// per bin gives bins 80 to 800. k is read directly as y[k], so it must lie inside the
	// coherence array.
	int k = (int)Math.Ceiling(minFrequency / resol);										//X軸のスケールで最大値と最小値を求める
	int l = (int)(maxFrequency / resol);

	for (int i = 0; i < this.resChannels.Length; i++)									//レスポンスの数だけ
	{

		float[] y;																		//y軸のデータ
		int[] maxIndexs;																//最小値のIndexを保持する
		if (nvGate.GetResultCohs(this.resChannels[i].FftChannel, this.hammerChannel.FftChannel, out y) < 0) return -91; //コヒーレンスをy軸にする

		float[] cs = new float[1];														//コヒーレンスの値を格納する配列
		cs[0] = y[k];
		maxIndexs = new int[1];
		maxIndexs[0] = k;

		// Keeps the lowest coherence in bins k..l, and the strict comparison keeps the first bin
		// on ties. Both result arrays hold one entry.
		for (int j = 0; j < y.Length; j++)												//データの数だけループする
		{
			if (j >= k && j <=l)
			{
				if (cs[0] > y[j])
				{ cs[0] = y[j]; maxIndexs[0] = j; }										//まず、コヒーレンスの値を格納しておきます			
			}			
		}


		cis[i] = new CohsInfo();														//コヒーレンスの情報のクラスをnewしておく

		// E.g. with a threshold of 90, a minimum of 0.9 passes and 0.899 fails.
		if (cs[0] * 100 < threshold)														//規定値より小さかったら
		{
			cis[i].Pass = false;
		}
		else
		{
			cis[i].Pass = true;														
		}
	
		if (this.checkCohsChs[resChannels[i].InputChannel] == false)					//コヒーレンスチェックの配列のCHにfalseがあるか(チェックされていないか)
		{
			cis[i].Pass = true;
		}
					
		cis[i].CohsX = maxIndexs;														//コヒーレンス情報のX軸にその時の最小値のインデックスの配列を格納する
		cis[i].CohsY = cs;																//コヒーレンス情報のY軸のコヒーレンスの値を格納する
		cis[i].ResChannel = this.resChannels[i];										//コヒーレンス情報のレスポンスチャネルにレスポンスのチャンネル情報を設定する
	}
	return 0;
}


/// <summary>
/// データの大きさを求める
/// </summary>
/// <param name="realData">実数部</param>
/// <param name="imageData">虚数部</param>
/// <param name="magData">大きさ</param>
/// <returns></returns>
public int GetMagunitudeSpc(float[] realData, float[] imageData, out float[] magData)
{
	// Computes the element-wise complex magnitude sqrt(re²+im²), e.g. 3 and 4 give 5. imageData
	// must be at least as long as realData. Always returns 0.
	magData = new float[realData.Length];											//データの大きさを格納する配列

	for (int i = 0; i < realData.Length; i++)										//実数部の値の数だけ
	{
		magData[i] = (float)Math.Sqrt(realData[i] * realData[i] + imageData[i] * imageData[i]);		//ρ=√(a*a+b*b)をして値を入れていく
	}

	return 0;
}

/// <summary>
/// ピーク検出メソッド
/// </summary>
/// <param name="sData">検査対象!</param>
/// <param name="threshold">閾値</param>
/// <param name="hysterisis">ヒステリシス</param>
/// <param name="maxNumber">max検知数</param>
/// <param name="xMaxIndex">X軸の値の検知地点索引</param>
/// <param name="yMaxValue">y</param>
/// <returns></returns>
public int SearchMax(float[] sData, float threshold, float hysterisis, int maxNumber, out int[] xMaxIndex, out float[] yMaxValue)
{
	// Bin limits come from the frequency bounds, clamped to the array. Only bins k..l are
	// searched, but the edge walks below may read any bin.
	float resol = nvGate.GetFftResolution();													//X軸の間隔を取得する
	int k = (int)Math.Ceiling(minFrequency / resol);												//X軸のスケール情報で最大値と最小値を求める
	int l = (int)(maxFrequency / resol);

	if (l > sData.Length-1) { l = sData.Length-1; }												//上限を取得する(もし、上限がデータサイズより大きかったら上限をデータの最後にする)
	if (k < 0) { k = 0; }															//下限を取得する(もし、下限が0より小さかったら下限を0にする)


	float[] data = sData;																//検査対象
	// The global minimum seeds each round's maximum, so a round where every remaining bin equals
	// it falls back to the first unchecked bin.
	float min = data[0];															//最小値を保存する変数

	for (int i = 0; i < data.Length; i++)											//データのサイズだけ
	{
		if (min > data[i])															//最小値とデータを比べて小さかったら
		{
			min = data[i];															//最小値にデータをいれる
		}
	}

	bool[] isCheck = new bool[data.Length];											//検査対象かを保存する

	for (int i = 0; i < isCheck.Length; i++)
	{
		if(i >= k && i <= l)
		{
			isCheck[i] = true;															//これは検査対象にする
		}
		else
		{
			isCheck[i] = false;
		}
		
	}

	ArrayList indexs = new ArrayList(); 												//ピーク地点のX軸の値のインデックスを保存する
	ArrayList values = new ArrayList();

	bool isSearch = true;																//検査を継続しているか(falseなら検査終了)
	int count = 0;																		//検出したピークの数

	// Each round takes the highest unchecked bin and walks left and right from it. A walk stops
	// when a bin drops below max/hysterisis (an edge), a bin exceeds the max (it sits on a larger
	// peak), or the array end is reached. It counts as a peak only when each side ends at an edge,
	// or at an array end that the max is not on. The span between the stop points is marked
	// checked either way, so every round removes at least the max bin.
	while (isSearch)																	//ピーク数回　または　検査済みになるまでループ　
	{
		float temporaryMaxVal = min;													//一時的に最大値を保存しておく変数
		// Math.Max keeps the start index at 0 when no bin is in range and IndexOf returns -1.
		int temporaryMaxInd = Math.Max(Array.IndexOf(isCheck, true), 0);				//一時的に最大値のインデックスを保存しておく変数(まだ検査対象の最初の点から始める)

		for (int n = 0; n < data.Length; n++)											//データの数だけ
		{
			if (!isCheck[n])															//もし検査対象でなかったら
				continue;																//このループの処理をしない

			if (temporaryMaxVal < data[n])												//もし、最大値より大きかったら
			{
				temporaryMaxVal = data[n];												//一時保存してる最大値を更新する
				temporaryMaxInd = n;													//一時保存してる最大値のインデックスを更新する
			}
		}

		// E.g. a max of 10 with hysterisis 1.778 gives an edge level of about 5.62.
		float hysVal = temporaryMaxVal / hysterisis;									//ヒステリシスで一時的な最大値を小さくして、それをピークと判定するかの境界値にしておく

		int Startindex = -1;															//ピークの始まり
		int Endindex = -1;																//ピークの終わり
		bool k1 = false;
		bool k2 = false;

		for (int m = temporaryMaxInd; m >= 0; m--)										//一時的な最大値から始め、もし０になるまでループ
		{
			if (m == 0)																	//もしm(インデックス)が０だったら
			{
				if(temporaryMaxInd == 0)												//もしインデックスが０＝最大値ではじめからずっと判定してても、判定できず０に来てしまったら、ピークは
				{																		//検出しなかったと判定するためのフラグを立てておく
					k1 = false;															//検出しなかったと判定するためのフラグを立てておく					
				}
				else																	//そうではなく、途中つまり0にきてしまった場合は
				{
					k1 = true;															//ピークをちょっと検出できたこととする
				}
				Startindex = 0;															//インデックスの始まりを0としておく
				break;																	//処理を抜ける
			}

			if (temporaryMaxVal < data[m])												//もし、一時的に格納してる最大値よりインデックスの値が大きかったら
			{
				Startindex = m;															//ピークの始まりは現在の位置とする
				k1 = false;																//ピーク検出しなかったことにする
				break;																	//処理を抜ける
			}
			if (hysVal > data[m])														//もし、ヒステリシス値より小さかったら
			{
				if (m == 0)																//最大値から０に来てしまった場合のよう
				{
					if (temporaryMaxInd == 0)
					{
						k1 = false;
					}
					else
					{
						k1 = true;
					}
					
				}
				else
				{
					k1 = true;															//ピーク検出フラグをtrueにしておく
				}
				Startindex = m;															//ピークの始まり位置はm
				break;																	//処理を抜ける
			}
		}

		for (int m = temporaryMaxInd; m < data.Length; m++)								//一時的な最大値から上で述べたのと同じようにループ
		{
			if (m == data.Length - 1)
			{
				if (temporaryMaxInd == data.Length - 1)
				{
					k2 = false;
				} 
				else
				{
					k2 = true;
				}	
				Endindex = data.Length - 1;
				break;
			}

			if (temporaryMaxVal < data[m])
			{
				Endindex = m;
				k2 = false;
				break;
			}
			if (hysVal > data[m])
			{
				if (m == data.Length - 1)
				{
					if (temporaryMaxInd == data.Length - 1)
					{
						k2 = false;
					}
					else
					{
						k2 = true;
					}
				}
				else
				{
					k2 = true;
				}
				Endindex = m;
				break;
			}
		}


		// E.g. with the whole range searched and hysterisis 1.778, data {1,2,10,3,1,6,1} yields
		// peaks at bin 2 (edges at 1 and 3) and bin 5 (edge at 4, array end at 6). The last
		// round's bin 0 meets the higher bin 1 and is dropped.
		if (k1 && k2)																//k1,k2がtrueであれば、ピークとする
		{
			count++;
			indexs.Add(temporaryMaxInd);											//その時のピーク地点のX軸の値のインデックスを保存する
			values.Add(temporaryMaxVal);
		}

		for (int m = Startindex; m <= Endindex; m++)								//ピーク地点はもう検査済みにしておく
		{
			isCheck[m] = false;
		}

		// The search stops once maxNumber peaks are found or no in-range bin is left unchecked.
		// With a maxNumber of 0 or less the count never matches, so only the second condition ends
		// it.
		if (count == maxNumber)														//もし、チェックした数が入力した数になっていたら
		{
			isSearch = false;														//検査を終了する
		}
		else																		//そうでない場合は
		{
			if (Array.IndexOf(isCheck, true) < 0)									//検査対象が残っていなかったら
			{
				isSearch = false;													//検査を終了する
			}
		}
	}

	if (count == 0)																	//もしひとつも取れていなかったら
	{
		// If no peak qualified, the single highest bin in k..l is returned instead, so the result
		// is never empty; k must be a valid index here.
		float max = data[k];														//もうひとつだけmax分を取得する
		int temporaryMaxInd = k;

		for(int i = 0; i < data.Length; i++)										//データのサイズだけ
		{
			if (i >= k && i <= l)
			{
				if (max < data[i])														//最大値とデータを比べて大きかったら
				{
					max = data[i];														//最大値にデータをいれる
					temporaryMaxInd = i;
				}
			}
		}
		values.Add(max);
		indexs.Add(temporaryMaxInd);
	}


	xMaxIndex = (int[])indexs.ToArray(typeof(int));									//返却値に代入しておく値
	yMaxValue = (float[])values.ToArray(typeof(float));

	// Sorts the bins ascending and moves each value with its bin, so callers get peaks in
	// frequency order.
	Array.Sort(xMaxIndex, yMaxValue);

	return 0;
}


		/// <summary>
		/// 平均化が終わっているか
		/// </summary>
		/// <returns></returns>
		public int CheckAverageDone()
		{
			// Returns 1 when the current average count equals the configured FFT1 average count
			// and 0 while still averaging. Returns -1 or -2 when either count can't be read.
			int ave;
			if ((ave = nvGate.GetAverageNumberFFT1()) < 0) { return -1; }//平均化の値を取得する
			int avedone; 
			if ((avedone = nvGate.GetCurrentAverage()) < 0) { return -2; }	//現在の平均　を取得する
			if (avedone == ave) { return 1; }				//もし、現在の値が平均化の値ならtrue
			return 0;
		}

		/// <summary>
		/// ピー！てなる　成功:ピー ★失敗:ピーピーピー
		/// </summary>
		/// <param name="isSuccess"></param>
		public static void ReturnSound(bool isSuccess)
		{
			// Success plays one 600 Hz tone of 500 ms. Failure plays three 200 ms tones, each
			// followed by 200 ms of silence, taking about 1.2 s on the calling thread.
			if (isSuccess)
			{
				System.Console.Beep(600, 500);
			}
			else
			{
				System.Console.Beep(600, 200);
				System.Threading.Thread.Sleep(200);
				System.Console.Beep(600, 200);
				System.Threading.Thread.Sleep(200);
				System.Console.Beep(600, 200);
				System.Threading.Thread.Sleep(200);
			}
			
		}
		/// <summary>
		/// エラーが発生した時のピーピー音
		/// </summary>
		public static void ErrSound()
		{
			
			// Plays one 1000 Hz tone for 2 s.
			System.Console.Beep(1000, 2000);


		}


		/// <summary>
		/// 開始の音
		/// </summary>
		public static void StartSound()
		{
			// Plays three rising 200 ms tones with 100 ms gaps; StopSound plays the same tones in
			// reverse.
			System.Console.Beep(600, 200);
			System.Threading.Thread.Sleep(100);
			System.Console.Beep(673, 200);
			System.Threading.Thread.Sleep(100);
			System.Console.Beep(755, 200);
		}
		/// <summary>
		/// 停止の時の音　
		/// </summary>
		public static void StopSound()
		{
			System.Console.Beep(755, 200);
			System.Threading.Thread.Sleep(100);
			System.Console.Beep(673, 200);
			System.Threading.Thread.Sleep(100);
			System.Console.Beep(600, 200);
		}


		/// <summary>
		/// 表示中波形リポジトリ(トリガ)に開窓があるか確認する関数
		/// </summary>
		/// <returns></returns>
		public int CheckTrigWindow()
		{
			// Returns 1 when the hammer trigger result has no window, 0 when it has at least one,
			// and -1 when the query fails.
			string[] windows;
			//表示中波形リポジトリに表示している波形にウィンドウがあるかチェック
			if (nvGate.GetTrigWindow(hammerChannel.FftChannel,out windows) < 0) return -1;

			//表示中波形リポジトリに表示している波形にウィンドウがない時は1を返す
			if (windows.Length == 0) return 1;

			return 0;
		}

		/// <summary>
		/// 表示中波形リポジトリを読み込んで開窓があるか確認する関数
		/// </summary>
		/// <returns></returns>

		public int CheckFrfWindow()
		{
			//Window全体を読み込んでWindowを開いているチャンネルがあるか確認し
			int count = 0;
			// The first pass counts the responses whose FRF has a window, to size
			// frfWindowChannel. The second pass queries again and stores their FFT channel numbers
			// in resChannels order. A failure in the second pass returns -2 with the array only
			// partly filled.
			for (int j = 0; j < resChannels.Length; j++)
			{
				string[] windows;
				if (nvGate.GetFrfWindow(resChannels[j].FftChannel, hammerChannel.FftChannel, out windows) < 0) return -1;
				if (windows.Length > 0)
					count++;
			}

			//フラグ付き配列に残す
			frfWindowChannel = new int[count];

			count = 0;
			for (int j = 0; j < resChannels.Length; j++)
			{
				string[] windows;
				if (nvGate.GetFrfWindow(resChannels[j].FftChannel, hammerChannel.FftChannel, out windows) < 0) return -2;
				if (windows.Length > 0)
				{
					frfWindowChannel[count] = resChannels[j].FftChannel;
					count++;
				}
			}

			return 0;
		}
	}
}
