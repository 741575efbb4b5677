using System;
using System.Windows.Forms;

namespace ImpactUtl
{
    /// <summary>
    /// インパクト試験チェッカーの起動
    /// NVGateに接続し、詳細設定のあと打撃ごとに判定して平均化が終わるまで続ける
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";    //NVGateのホスト
            int port = args.Length > 1 ? int.Parse(args[1]) : 3000;     //NVGateのポート
            int ret;

            NvDrive.NVGateManager nvGate = new NvDrive.NVGateManager();
            if (!nvGate.Connect(host, port))
            {
                Console.WriteLine("NVGate(" + host + ":" + port + ")に接続できません");
                ImpactUtl.ErrSound();
                return 1;
            }

            //詳細設定
            CnfManager cf = new CnfManager();
            AdvanceForm form = new AdvanceForm(nvGate, cf.ChOlChecks, cf.ChCohsChecks, cf.CohsCheckNumber,
                cf.Hysteresis, cf.MinFreqeuncy, cf.MaxFrequency, cf.CohsCheckMethod);
            if (form.ShowDialog() == DialogResult.OK)
            {
                cf.ChOlChecks = form.ChOlChecks;
                cf.ChCohsChecks = form.ChCohsChecks;
                cf.CohsCheckNumber = form.CohsCheckNumber;
                cf.Hysteresis = form.Hysteresis;
                cf.MinFreqeuncy = form.MinFrequency;
                cf.MaxFrequency = form.MaxFrequency;
                cf.CohsCheckMethod = form.CohsCheckMethod;
            }

            //チャネルの取得とResultの作成
            ImpactUtl iu = new ImpactUtl(nvGate, cf);
            iu.Threshold = cf.Threshold;
            if ((ret = iu.GetInputsInfo()) < 0) return Error("チャネル情報の取得", ret);
            Console.WriteLine("ハンマー: 入力" + iu.HammerChannel.InputChannel + " FFT" + iu.HammerChannel.FftChannel);
            foreach (ChannelInfo ch in iu.ResChannels)
            {
                Console.WriteLine("レスポンス: 入力" + ch.InputChannel + " FFT" + ch.FftChannel);
            }
            if ((ret = iu.CheckTrigWindow()) < 0) return Error("トリガのウィンドウの確認", ret);
            if (ret == 1) Console.WriteLine("警告: ハンマーのトリガを表示しているウィンドウがありません");
            if ((ret = iu.CheckFrfWindow()) < 0) return Error("FRFのウィンドウの確認", ret);
            Console.WriteLine("FRFのウィンドウ: FFT" + string.Join(",", iu.FrfWindowChannel));
            if ((ret = iu.CreateResults()) < 0) return Error("Resultの作成", ret);
            if ((ret = nvGate.SetAcceptMode(false)) < 0) return Error("計測モードの設定", ret);
            if ((ret = nvGate.Run()) < 0) return Error("計測の開始", ret);
            ImpactUtl.StartSound();

            //打撃ごとの判定
            int hit = 0;
            while ((ret = iu.CheckAverageDone()) == 0)
            {
                if ((ret = iu.WaitTrigWaiting()) < 0) return Error("トリガ待ち", ret);
                if ((ret = iu.WaitTrigNotWaiting()) < 0) return Error("トリガ待ち", ret);
                hit++;

                int[] overloads;
                CohsInfo[] cis;
                if ((ret = iu.CheckOverload(out overloads)) < 0) return Error("オーバーロードのチェック", ret);
                int dbl = iu.CheckDblHammer();
                if (dbl < 0) return Error("２重叩きのチェック", dbl);
                if (cf.CohsCheckMethod == (int)EnumCohsCheckMethod.MINIMUM) ret = iu.CheckCohsByMinimum(out cis);
                else ret = iu.CheckCohs(out cis);
                if (ret < 0) return Error("コヒーレンスのチェック", ret);

                bool ok = dbl == 0;
                string msg = dbl == 1 ? " ２重叩き" : "";
                foreach (int ol in overloads)
                {
                    if (ol > 0) { ok = false; msg += " オーバーロード(入力" + ol + ")"; }
                }
                foreach (CohsInfo ci in cis)
                {
                    if (!ci.Pass) ok = false;
                    msg += " コヒーレンスFFT" + ci.ResChannel.FftChannel + (ci.Pass ? ":OK" : ":NG")
                        + " X=" + string.Join(",", ci.CohsX) + " Y=" + string.Join(",", ci.CohsY);
                }
                Console.WriteLine("打撃" + hit + ": " + (ok ? "採用" : "棄却") + msg);
                ImpactUtl.ReturnSound(ok);
                if ((ret = ok ? nvGate.Accept() : nvGate.Reject()) < 0) return Error("採用/棄却", ret);
            }
            if (ret < 0) return Error("平均化の確認", ret);

            //終了
            nvGate.Stop();
            nvGate.SetAcceptMode(true);
            iu.DeleteResults(false);
            ImpactUtl.StopSound();
            nvGate.DisConnect();
            return 0;
        }

        /// <summary>
        /// 失敗した手順とコードを表示してエラー音を鳴らす
        /// </summary>
        static int Error(string step, int code)
        {
            Console.WriteLine(step + "に失敗しました (" + code + ")");
            ImpactUtl.ErrSound();
            return 1;
        }
    }
}
