using System;
using System.Reflection;
using System.Windows.Forms;
using NVGateStub;
using Xunit;

//フォームと Console を使うので並列に走らせない
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImpactUtl.Tests
{
	static class Helpers
	{
		/// <summary>
		/// シナリオで NVGate の代役を空いているポートに立て、NVGateManager をつなぐ
		/// </summary>
		public static NvDrive.NVGateManager Connect(string scenario)
		{
			int port = new NVGateServer(scenario).Start(0);
			NvDrive.NVGateManager nvGate = new NvDrive.NVGateManager();
			Assert.True(nvGate.Connect("127.0.0.1", port));
			return nvGate;
		}

		/// <summary>
		/// GetInputsInfo まで済ませた ImpactUtl
		/// </summary>
		public static ImpactUtl Impact(NvDrive.NVGateManager nvGate)
		{
			CnfManager cf = new CnfManager();
			ImpactUtl iu = new ImpactUtl(nvGate, cf);
			iu.Threshold = cf.Threshold;
			Assert.Equal(0, iu.GetInputsInfo());
			return iu;
		}

		/// <summary>
		/// 入力1がハンマー、FFT1..3 が入力1..3、レスポンスは FFT2 と FFT3 のシナリオの頭
		/// </summary>
		public const string Setup = "input Force\ninput Acceleration\ninput Acceleration\n"
			+ "fft Input.1\nfft Input.2\nfft Input.3\ncross 1;2|1;3\nresolution 100\naverages 2\n";

		public static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static void Click(Form form, string button)
		{
			Field<Button>(form, button).PerformClick();
		}

		/// <summary>
		/// このスレッドの ShowDialog で前に出たダイアログを、出た順に steps で操作する
		/// </summary>
		public static Timer OnDialogs(params Action<Form>[] steps)
		{
			int next = 0;
			Form last = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += (s, e) =>
			{
				if (Application.OpenForms.Count == 0) return;
				Form top = Application.OpenForms[Application.OpenForms.Count - 1];
				if (!top.Visible || top == last) return;
				last = top;
				if (++next == steps.Length) timer.Stop();
				top.BeginInvoke(steps[next - 1], top);
			};
			timer.Start();
			return timer;
		}
	}
}
