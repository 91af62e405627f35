/*
 * Ties a tradeskill search popup, a selection box and a result panel together in the main window.
 * The search popup feeds its pick into the selection box, and only Calculate passes that
 * selection's tradeskill, QL and max QL to the result panel. QL changes made in the panel flow
 * back into the selection box. The panel's splitter position is read from Program.Settings when
 * the form is shown and written back when it closes.
 */
using System;
using System.Windows.Forms;
using Zenvodor.Controls;
using AOCrafter.Core;
using Zenvodor.Utilities;

namespace AOCrafter.Client
{
	public class MainForm : Form
	{
		TradeskillSearchBox mSearchBox;
		readonly string mTitleText;

		System.ComponentModel.IContainer components;
		private PictureBox splashBox;
		private TradeskillBox tradeskillBox;
		private Line separatorLine;
		private SelectionBox selectionBox;
		private PopupButton searchButton;
		private Button settingsButton;
		private ToolTip toolTip;

		public MainForm()
		{
			InitializeComponent();

			// Built once and kept, so each Calculate rebuilds the caption from it as "title ::
			// [tradeskill]" instead of appending to the current caption.
			mTitleText = string.Format(
				"{0} v{1}",
				Application.ProductName,
				VersionString.Format(VersionFormat.Short));

			mSearchBox = new TradeskillSearchBox();
			mSearchBox.SelectionChanged += OnTradeskillSelected;
			// The search box is created in code rather than in InitializeComponent and is shown as
			// the popup content of searchButton.
			searchButton.Content = mSearchBox;
		}

		void OnLoad(object sender, EventArgs e)
		{
			Text = mTitleText;
		}

		void OnShown(object sender, EventArgs e)
		{
			// now that form is visible, load data sources
			selectionBox.Init();
			tradeskillBox.SplitterDistance = Program.Settings.ProcessSplitter;
		}

		void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			// Saved here and read again by each process window when it is shown.
			Program.Settings.ProcessSplitter = tradeskillBox.SplitterDistance;
		}

		void OnTradeskillSelected(object sender, EventArgs e)
		{
			// Picking an item only fills the selection box; nothing is worked out until Calculate.
			selectionBox.Tradeskill = mSearchBox.SelectedTradeskill;

			if (searchButton.Open)
				searchButton.PerformClick();
		}

		void OnSettingsClicked(object sender, EventArgs e)
		{
			// The dialog is modal and is disposed as soon as it closes.
			using (SettingsForm f = new SettingsForm()) {
				f.ShowDialog();
			}
		}

		void OnCalculateClicked(object sender, EventArgs e)
		{
			Text = string.Format("{0} :: [{1}]", mTitleText, selectionBox.Tradeskill);

			tradeskillBox.SetTradeskill(
				selectionBox.Tradeskill,
				selectionBox.QL,
				selectionBox.MaxQL);

			// The splash box was added to Controls first, so it sits above tradeskillBox and hides
			// it until the first calculation.
			splashBox.Visible = false;
		}

		void OnTradeskillQLChanged(object sender, EventArgs e)
		{
			// Keeps the selection box in step when QL changes in the result panel, so the next
			// Calculate uses it.
			selectionBox.QL = tradeskillBox.QL;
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
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			toolTip = new ToolTip(components);
			settingsButton = new Button();
			searchButton = new PopupButton();
			separatorLine = new Line();
			splashBox = new PictureBox();
			selectionBox = new SelectionBox();
			tradeskillBox = new TradeskillBox();
			((System.ComponentModel.ISupportInitialize)splashBox).BeginInit();
			this.SuspendLayout();
			//
			//settingsButton
			//
			settingsButton.Image = Properties.Resources.Settings;
			settingsButton.Location = new System.Drawing.Point(429, 49);
			settingsButton.Name = "settingsButton";
			settingsButton.Size = new System.Drawing.Size(36, 36);
			settingsButton.TabIndex = 2;
			toolTip.SetToolTip(settingsButton, "Settings.");
			settingsButton.UseVisualStyleBackColor = true;
			settingsButton.Click += new EventHandler(OnSettingsClicked);
			//
			//searchButton
			//
			searchButton.Image = (System.Drawing.Image)resources.GetObject("searchButton.Image");
			searchButton.Location = new System.Drawing.Point(429, 9);
			searchButton.Name = "searchButton";
			searchButton.PopupDirection = PopupDirection.Left;
			searchButton.Size = new System.Drawing.Size(36, 36);
			searchButton.TabIndex = 1;
			toolTip.SetToolTip(searchButton, "Search for items.");
			searchButton.UseVisualStyleBackColor = true;
			//
			//separatorLine
			//
			separatorLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			separatorLine.Location = new System.Drawing.Point(0, 90);
			separatorLine.Name = "separatorLine";
			separatorLine.Size = new System.Drawing.Size(474, 10);
			//
			//splashBox
			//
			splashBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			splashBox.Image = Properties.Resources.Splash;
			splashBox.Location = new System.Drawing.Point(0, 95);
			splashBox.Name = "splashBox";
			splashBox.Size = new System.Drawing.Size(474, 418);
			splashBox.SizeMode = PictureBoxSizeMode.StretchImage;
			splashBox.TabIndex = 6;
			splashBox.TabStop = false;
			//
			//selectionBox
			//
			selectionBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			selectionBox.Location = new System.Drawing.Point(9, 9);
			selectionBox.Name = "selectionBox";
			selectionBox.Size = new System.Drawing.Size(414, 76);
			selectionBox.TabIndex = 0;
			selectionBox.Tradeskill = null;
			selectionBox.CalcClicked += new EventHandler(OnCalculateClicked);
			//
			//tradeskillBox
			//
			tradeskillBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tradeskillBox.Location = new System.Drawing.Point(6, 103);
			tradeskillBox.Name = "tradeskillBox";
			tradeskillBox.Size = new System.Drawing.Size(462, 403);
			tradeskillBox.TabIndex = 3;
			tradeskillBox.QLChanged += new EventHandler(OnTradeskillQLChanged);
			//
			//MainForm
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(474, 512);
			Controls.Add(splashBox);
			Controls.Add(settingsButton);
			Controls.Add(searchButton);
			Controls.Add(selectionBox);
			Controls.Add(separatorLine);
			Controls.Add(tradeskillBox);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			Name = "MainForm";
			Text = "AOCrafter";
			FormClosed += new FormClosedEventHandler(OnFormClosed);
			Load += new EventHandler(OnLoad);
			Shown += new EventHandler(OnShown);
			((System.ComponentModel.ISupportInitialize)splashBox).EndInit();
			ResumeLayout(false);
		}
	}
}
