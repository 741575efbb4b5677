using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static ImpactUtl.Tests.Helpers;

namespace ImpactUtl.Tests
{
	public class FormTests
	{
		private static AdvanceForm NewAdvanceForm(NvDrive.NVGateManager nvGate, CnfManager cf)
		{
			return new AdvanceForm(nvGate, cf.ChOlChecks, cf.ChCohsChecks, cf.CohsCheckNumber,
				cf.Hysteresis, cf.MinFreqeuncy, cf.MaxFrequency, cf.CohsCheckMethod);
		}

		[Fact]
		public void AdvanceFormHandsBackWhatWasSetAfterOk()
		{
			AdvanceForm form = NewAdvanceForm(null, new CnfManager());
			OnDialogs(f =>
			{
				Field<NumericUpDown>(f, "MaxNumNumeric").Value = 2;
				Field<NumericUpDown>(f, "HysteresisNumeric").Value = 3.5m;
				Field<NumericUpDown>(f, "FreqUp").Value = 5000;
				Field<NumericUpDown>(f, "FreqDown").Value = 200;
				Field<RadioButton>(f, "miniRadio").Checked = true;
				Click(f, "OkButton");
			});
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			Assert.Equal(2, form.CohsCheckNumber);
			Assert.Equal(3.5f, form.Hysteresis);
			Assert.Equal(5000f, form.MaxFrequency);
			Assert.Equal(200f, form.MinFrequency);
			Assert.Equal((int)EnumCohsCheckMethod.MINIMUM, form.CohsCheckMethod);
			Assert.NotNull(form.Icon);
		}

		[Fact]
		public void MinimumDisablesPeakSettingsAndLowerFrequencyStaysUnderUpper()
		{
			AdvanceForm form = NewAdvanceForm(null, new CnfManager());
			Field<RadioButton>(form, "miniRadio").Checked = true;
			Assert.False(Field<NumericUpDown>(form, "MaxNumNumeric").Enabled);
			Assert.False(Field<NumericUpDown>(form, "HysteresisNumeric").Enabled);
			Field<RadioButton>(form, "miniRadio").Checked = false;
			Assert.True(Field<NumericUpDown>(form, "MaxNumNumeric").Enabled);

			NumericUpDown up = Field<NumericUpDown>(form, "FreqUp"), down = Field<NumericUpDown>(form, "FreqDown");
			up.Value = 1000;
			down.Value = 3000;
			Assert.Equal(1000m, down.Value);
			up.Value = 500;
			Assert.Equal(1000m, up.Value);
		}

		[Fact]
		public void ChannelSetFormListsInputsAndHandsBackChangedChecks()
		{
			NvDrive.NVGateManager nvGate = Connect(Setup);
			CnfManager cf = new CnfManager();
			AdvanceForm form = NewAdvanceForm(nvGate, cf);
			string[] items = null;
			OnDialogs(f => Click(f, "CohsChButton"), f =>
			{
				CheckedListBox list = Field<CheckedListBox>(f, "ChList");
				items = new string[list.Items.Count];
				list.Items.CopyTo(items, 0);
				list.SetItemChecked(1, false);
				Click(f, "OkButton");
			}, f => Click(f, "OkButton"));
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			Assert.Equal(new[] { "入力1 : Force", "入力2 : Acceleration", "入力3 : Acceleration" }, items);
			Assert.False(form.ChCohsChecks[2]);
			Assert.True(form.ChCohsChecks[1] && form.ChCohsChecks[3]);
			Assert.True(cf.ChCohsChecks[2]);
		}

		[Theory]
		[InlineData(false, "打撃1: 採用 コヒーレンスFFT2:OK X=2,5")]
		[InlineData(true, "打撃1: 採用 コヒーレンスFFT2:OK X=0")]
		public void StartChecksEachHitOfTheSampleUntilAveragingIsDone(bool minimum, string firstVerdict)
		{
			NVGateStub.NVGateServer server = new NVGateStub.NVGateServer(File.ReadAllText("sample.txt"));
			int port = server.Start(0);
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			OnDialogs(f =>
			{
				Field<RadioButton>(f, "miniRadio").Checked = minimum;
				Click(f, "OkButton");
			});
			object ret = typeof(AdvanceForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "127.0.0.1", port.ToString() } });
			Console.SetOut(console);
			server.Stop();

			string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(0, ret);
			Assert.Contains("ハンマー: 入力1 FFT1", lines);
			Assert.Contains("レスポンス: 入力3 FFT3", lines);
			string[] verdicts = Array.FindAll(lines, l => l.StartsWith("打撃"));
			Assert.Equal(6, verdicts.Length);
			Assert.StartsWith(firstVerdict, verdicts[0]);
			Assert.StartsWith("打撃2: 棄却 ２重叩き", verdicts[1]);
			Assert.StartsWith("打撃3: 採用", verdicts[2]);
			Assert.StartsWith("打撃4: 棄却 オーバーロード(入力2)", verdicts[3]);
			Assert.Contains("コヒーレンスFFT3:NG X=3", verdicts[4]);
			Assert.StartsWith("打撃6: 採用", verdicts[5]);
		}
	}
}
