/*
 * Dialog that edits overload and coherence check settings. The constructor loads the caller's
 * values into the controls. The two channel buttons open ChannelSetForm and replace a channel
 * array only when that form returns OK. OkButton_Click copies the control values into the fields
 * that the read-only properties expose. Read the properties after ShowDialog returns OK: until OK
 * is clicked, CohsCheckNumber, Hysteresis, MinFrequency and MaxFrequency stay zero.
 */
using System;
using System.Windows.Forms;

namespace ImpactUtl
{
    public partial class AdvanceForm : Form
    {
        private NvDrive.NVGateManager nvGate;
        private bool[] chOlChecks;
        private bool[] chCohsChecks;
        private int chosCheckNumber;
        private float hysteresis;
        private float minFrequency;
        private float maxFrequency;
        private int cohsCheckMethod;

        public bool[] ChOlChecks
        {
            get { return chOlChecks; }
        }
        public bool[] ChCohsChecks
        {
            get { return chCohsChecks; }
        }
        public int CohsCheckNumber
        {
            get { return chosCheckNumber; }
        }
        public float Hysteresis
        {
            get { return hysteresis; }
        }
        public float MinFrequency
        {
            get { return minFrequency; }
        }
        public float MaxFrequency
        {
            get { return maxFrequency; }
        }
        public int CohsCheckMethod
        {
            get { return cohsCheckMethod; }
        }

        public AdvanceForm(NvDrive.NVGateManager nvGate,
            bool[] chOlChecks, bool[] chCohsChecks, int cohsCheckNumber, float hysteresis
            , float minFrequency, float maxFreqency, int cohsCheckMethod)
        {
            InitializeComponent();

            this.nvGate = nvGate;
            this.chOlChecks = chOlChecks;
            this.chCohsChecks = chCohsChecks;
            // The NumericUpDown Value setter throws if a value is out of range. The count must be
            // 1 to 5, hysteresis 0 to 100, and each frequency 0 to 20000.
            this.MaxNumNumeric.Value = (decimal)cohsCheckNumber;
            this.HysteresisNumeric.Value = (decimal)hysteresis;
            // The upper limit is set before the lower one, so that FreqDown_ValueChanged caps the
            // lower limit at the upper value already loaded.
            this.FreqUp.Value = (decimal)maxFreqency;
            this.FreqDown.Value = (decimal)minFrequency;
            this.cohsCheckMethod = cohsCheckMethod;
            // Any other method value leaves peakRadio checked from the designer, and OK then
            // stores PEAK.
            if (this.cohsCheckMethod == (int)EnumCohsCheckMethod.PEAK)
            {
                peakRadio.Checked = true;
            }
            else if (this.cohsCheckMethod == (int)EnumCohsCheckMethod.MINIMUM)
            {
                // Checking this radio fires miniRadio_CheckedChanged, which disables the count and
                // hysteresis inputs.
                miniRadio.Checked = true;
            }

            this.TopMost = true;
        }

        private void OlChButton_Click(object sender, EventArgs e)
        {
            ChannelSetForm form = new ChannelSetForm(nvGate, chOlChecks);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // On Cancel the previous array is kept.
                chOlChecks = form.ChChecks;
            }
        }

        private void CohsChButton_Click(object sender, EventArgs e)
        {
            ChannelSetForm form = new ChannelSetForm(nvGate, chCohsChecks);
            if (form.ShowDialog() == DialogResult.OK)
            {
                chCohsChecks = form.ChChecks;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            chosCheckNumber = (int)MaxNumNumeric.Value;
            hysteresis = (float)HysteresisNumeric.Value;
            minFrequency = (float)FreqDown.Value;
            maxFrequency = (float)FreqUp.Value;
            // If neither radio is checked, the method passed to the constructor is kept.
            if (peakRadio.Checked == true)
            {
                cohsCheckMethod = (int)EnumCohsCheckMethod.PEAK;
            }
            else if (miniRadio.Checked == true)
            {
                cohsCheckMethod = (int)EnumCohsCheckMethod.MINIMUM;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            miniRadio.Checked = !miniRadio.Checked;
        }

        private void miniRadio_CheckedChanged(object sender, EventArgs e)
        {
            // The disabled inputs are still read by OkButton_Click.
            if (miniRadio.Checked)
            {
                this.MaxNumNumeric.Enabled = false;
                this.HysteresisNumeric.Enabled = false;
            }
            else
            {
                this.MaxNumNumeric.Enabled = true;
                this.HysteresisNumeric.Enabled = true;
            }
        }

        /// <summary>
        /// 周波数下限が上限をこえないようにする
        /// </summary>
        private void FreqDown_ValueChanged(object sender, EventArgs e)
        {
            // This bound is refreshed only when FreqDown changes. A later FreqUp change does not
            // lower it until FreqDown changes again.
            this.FreqDown.Maximum = this.FreqUp.Value;
        }
        /// <summary>
        /// 周波数上限を下限をこえた場合,上限を下限の値以下にならないようにする
        /// </summary>
        private void FreqUp_ValueChanged(object sender, EventArgs e)
        {
            // For example, with the lower limit at 3000, the next FreqUp change sets its minimum
            // to 3000.
            this.FreqUp.Minimum = this.FreqDown.Value;
        }
    }
}
