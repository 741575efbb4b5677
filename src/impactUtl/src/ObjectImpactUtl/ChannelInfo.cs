namespace ImpactUtl
{
	/// <summary>
	/// コヒーレンスによるインパルス成功失敗判定のクラス。
	/// コヒーレンス各情報とレスポンスチャネル情報
	/// </summary>
	public class CohsInfo
	{
		private ChannelInfo resChannel;	//レスポンスチャネル
		private bool pass;	//判定がfalseかtrueか
		private int[] cohsX;	//コヒーレンスのXの値
		private float[] cohsY;	//コヒーレンスのYの値

		//getter,setter
		public ChannelInfo ResChannel { get { return resChannel; } set { resChannel = value; } }
		public bool Pass { get { return pass; } set { pass = value; } }
		public int[] CohsX { get { return cohsX; } set { cohsX = value; } }
		public float[] CohsY { get { return cohsY; } set { cohsY = value; } }

		public CohsInfo()
		{
			pass = true;
		}
	}
}

namespace ImpactUtl
{
	/// <summary>
	/// FFTチャネルと入力チャネルのクラス
	/// </summary>
	public class ChannelInfo
	{
		/// <summary>
		/// FFTチャネル
		/// </summary>
		private int fftChannel;

		/// <summary>
		/// 入力チャネル
		/// </summary>
		private int inputChannel;



		//getter,setter
		/// <summary>
		/// FFTチャネルのgetter,setter
		/// </summary>
		public int FftChannel { get { return fftChannel; } set { fftChannel = value; } }

		/// <summary>
		/// 入力チャネルのgetter,setter
		/// </summary>
		public int InputChannel { get { return inputChannel; } set { inputChannel = value; } }


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="fChannel">FFTチャネル</param>
		/// <param name="iChannel">入力チャネル</param>
		public ChannelInfo(int fChannel, int iChannel)
		{
			this.fftChannel = fChannel;
			this.inputChannel = iChannel;
		}
	}
}
