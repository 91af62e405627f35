/*
 * A fixed-size dialog that shows one tradeskill in an anchored TradeskillBox; SetTradeskill passes
 * the tradeskill, quality level and flag to the box and titles the window with its name.
 */
using System;
using System.Windows.Forms;
using AOCrafter.Core;

namespace AOCrafter.Client
{
	public class LinkedProcessForm : Form
	{
		System.ComponentModel.IContainer components;
		private TradeskillBox tradeskillBox;

		public LinkedProcessForm()
		{
			InitializeComponent();
		}

		void OnShown(object sender, EventArgs e)
		{
			// Shown fires once, so the saved splitter position is applied only when the form first
			// appears.
			tradeskillBox.SplitterDistance = Program.Settings.ProcessSplitter;
		}

		public void SetTradeskill(Tradeskill tradeskill, int ql, bool max)
		{
			Text = string.Format("Tradeskill: {0}", tradeskill.Name);

			tradeskillBox.SetTradeskill(tradeskill, ql, max);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			tradeskillBox = new TradeskillBox();
			this.SuspendLayout();
			//
			//tradeskillBox
			//
			tradeskillBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tradeskillBox.Location = new System.Drawing.Point(6, 6);
			tradeskillBox.Name = "tradeskillBox";
			tradeskillBox.Size = new System.Drawing.Size(462, 403);
			tradeskillBox.TabIndex = 0;
			//
			//LinkedProcessForm
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(474, 415);
			Controls.Add(tradeskillBox);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Name = "LinkedProcessForm";
			Text = "LinkedProcessForm";
			Shown += new EventHandler(OnShown);
			ResumeLayout(false);
		}
	}
}
