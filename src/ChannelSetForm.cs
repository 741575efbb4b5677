using System;
using System.Windows.Forms;

namespace ImpactUtl
{
    public partial class ChannelSetForm : Form
    {
        private bool[] chChecks;

        public bool[] ChChecks
        {
            get { return chChecks; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nvGate">nvGateManager</param>
        /// <param name="chChecks">入力チャネルごとのチェック(添字が入力チャネル番号)</param>
        public ChannelSetForm(NvDrive.NVGateManager nvGate, bool[] chChecks)
        {
            InitializeComponent();

            this.chChecks = (bool[])chChecks.Clone();

            //フロントエンドの入力チャネルを物理量とともに並べる
            int maxInput = nvGate.GetFrontendNumberInput();
            for (int i = 1; i <= maxInput; i++)
            {
                string physical;
                nvGate.GetChannelPhysical(i, out physical);
                this.ChList.Items.Add("入力" + i + " : " + physical, this.chChecks[i]);
            }

            this.TopMost = true;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ChList.Items.Count; i++)
            {
                chChecks[i + 1] = ChList.GetItemChecked(i);
            }
        }
    }
}
