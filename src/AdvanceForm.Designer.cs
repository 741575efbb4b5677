namespace ImpactUtl
{
    partial class AdvanceForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvanceForm));
            this.OlGroup = new System.Windows.Forms.GroupBox();
            this.OlChButton = new System.Windows.Forms.Button();
            this.CohsGroup = new System.Windows.Forms.GroupBox();
            this.miniRadio = new System.Windows.Forms.RadioButton();
            this.peakRadio = new System.Windows.Forms.RadioButton();
            this.FreqUp = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.FreqDown = new System.Windows.Forms.NumericUpDown();
            this.HysteresisNumeric = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.MaxNumNumeric = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.CohsChButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.OlGroup.SuspendLayout();
            this.CohsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FreqUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FreqDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HysteresisNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxNumNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // OlGroup
            // 
            this.OlGroup.Controls.Add(this.OlChButton);
            this.OlGroup.Location = new System.Drawing.Point(25, 289);
            this.OlGroup.Name = "OlGroup";
            this.OlGroup.Size = new System.Drawing.Size(178, 65);
            this.OlGroup.TabIndex = 0;
            this.OlGroup.TabStop = false;
            this.OlGroup.Text = "オーバーロード検知";
            this.OlGroup.Visible = false;
            // 
            // OlChButton
            // 
            this.OlChButton.Location = new System.Drawing.Point(8, 27);
            this.OlChButton.Name = "OlChButton";
            this.OlChButton.Size = new System.Drawing.Size(84, 23);
            this.OlChButton.TabIndex = 0;
            this.OlChButton.Text = "入力設定";
            this.OlChButton.UseVisualStyleBackColor = true;
            this.OlChButton.Click += new System.EventHandler(this.OlChButton_Click);
            // 
            // CohsGroup
            // 
            this.CohsGroup.Controls.Add(this.miniRadio);
            this.CohsGroup.Controls.Add(this.peakRadio);
            this.CohsGroup.Controls.Add(this.FreqUp);
            this.CohsGroup.Controls.Add(this.label4);
            this.CohsGroup.Controls.Add(this.label3);
            this.CohsGroup.Controls.Add(this.FreqDown);
            this.CohsGroup.Controls.Add(this.HysteresisNumeric);
            this.CohsGroup.Controls.Add(this.label2);
            this.CohsGroup.Controls.Add(this.MaxNumNumeric);
            this.CohsGroup.Controls.Add(this.label1);
            this.CohsGroup.Controls.Add(this.CohsChButton);
            this.CohsGroup.Location = new System.Drawing.Point(25, 12);
            this.CohsGroup.Name = "CohsGroup";
            this.CohsGroup.Size = new System.Drawing.Size(219, 197);
            this.CohsGroup.TabIndex = 1;
            this.CohsGroup.TabStop = false;
            this.CohsGroup.Text = "コヒーレンスチェック";
            // 
            // miniRadio
            // 
            this.miniRadio.AutoSize = true;
            this.miniRadio.Location = new System.Drawing.Point(112, 28);
            this.miniRadio.Name = "miniRadio";
            this.miniRadio.Size = new System.Drawing.Size(99, 16);
            this.miniRadio.TabIndex = 10;
            this.miniRadio.Text = "最小値をチェック";
            this.miniRadio.UseVisualStyleBackColor = true;
            this.miniRadio.CheckedChanged += new System.EventHandler(this.miniRadio_CheckedChanged);
            // 
            // peakRadio
            // 
            this.peakRadio.AutoSize = true;
            this.peakRadio.Checked = true;
            this.peakRadio.Location = new System.Drawing.Point(8, 28);
            this.peakRadio.Name = "peakRadio";
            this.peakRadio.Size = new System.Drawing.Size(90, 16);
            this.peakRadio.TabIndex = 9;
            this.peakRadio.TabStop = true;
            this.peakRadio.Text = "ピークをチェック";
            this.peakRadio.UseVisualStyleBackColor = true;
            // 
            // FreqUp
            // 
            this.FreqUp.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.FreqUp.Location = new System.Drawing.Point(116, 142);
            this.FreqUp.Maximum = new decimal(new int[] {
            20000,
            0,
            0,
            0});
            this.FreqUp.Name = "FreqUp";
            this.FreqUp.Size = new System.Drawing.Size(75, 19);
            this.FreqUp.TabIndex = 8;
            this.FreqUp.Value = new decimal(new int[] {
            20000,
            0,
            0,
            0});
            this.FreqUp.ValueChanged += new System.EventHandler(this.FreqUp_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(24, 142);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(86, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "周波数上限(Hz)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 118);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(86, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "周波数下限(Hz)";
            // 
            // FreqDown
            // 
            this.FreqDown.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.FreqDown.Location = new System.Drawing.Point(116, 116);
            this.FreqDown.Maximum = new decimal(new int[] {
            20000,
            0,
            0,
            0});
            this.FreqDown.Name = "FreqDown";
            this.FreqDown.Size = new System.Drawing.Size(75, 19);
            this.FreqDown.TabIndex = 5;
            this.FreqDown.ValueChanged += new System.EventHandler(this.FreqDown_ValueChanged);
            // 
            // HysteresisNumeric
            // 
            this.HysteresisNumeric.DecimalPlaces = 1;
            this.HysteresisNumeric.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.HysteresisNumeric.Location = new System.Drawing.Point(143, 85);
            this.HysteresisNumeric.Name = "HysteresisNumeric";
            this.HysteresisNumeric.Size = new System.Drawing.Size(47, 19);
            this.HysteresisNumeric.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(58, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "ヒステリシス(dB)";
            // 
            // MaxNumNumeric
            // 
            this.MaxNumNumeric.Location = new System.Drawing.Point(143, 54);
            this.MaxNumNumeric.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.MaxNumNumeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxNumNumeric.Name = "MaxNumNumeric";
            this.MaxNumNumeric.Size = new System.Drawing.Size(48, 19);
            this.MaxNumNumeric.TabIndex = 2;
            this.MaxNumNumeric.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "チェックする最大値の数";
            // 
            // CohsChButton
            // 
            this.CohsChButton.Location = new System.Drawing.Point(8, 168);
            this.CohsChButton.Name = "CohsChButton";
            this.CohsChButton.Size = new System.Drawing.Size(84, 23);
            this.CohsChButton.TabIndex = 0;
            this.CohsChButton.Text = "入力設定";
            this.CohsChButton.UseVisualStyleBackColor = true;
            this.CohsChButton.Click += new System.EventHandler(this.CohsChButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(60, 215);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 2;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(150, 215);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 3;
            this.CancelButton.Text = "キャンセル";
            this.CancelButton.UseVisualStyleBackColor = true;
            // 
            // AdvanceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(256, 253);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.CohsGroup);
            this.Controls.Add(this.OlGroup);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AdvanceForm";
            this.Text = "詳細設定";
            this.OlGroup.ResumeLayout(false);
            this.CohsGroup.ResumeLayout(false);
            this.CohsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FreqUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FreqDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HysteresisNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxNumNumeric)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox OlGroup;
        private System.Windows.Forms.GroupBox CohsGroup;
        private System.Windows.Forms.Button OlChButton;
        private System.Windows.Forms.NumericUpDown MaxNumNumeric;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button CohsChButton;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.NumericUpDown HysteresisNumeric;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown FreqUp;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown FreqDown;
        private System.Windows.Forms.RadioButton miniRadio;
        private System.Windows.Forms.RadioButton peakRadio;
    }
}
