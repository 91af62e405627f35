/*
 * A Windows Forms editor for the process database. Tradeskills hold processes, each process links
 * a source, a target and a result item, and saved items group game items. Items reach a process
 * only through the drop box list: saved items are sent there, or are added on creation when that
 * setting is on, and the Source, Target and Result buttons copy the selected one into the selected
 * process. Every process edit ends in OnProcessChanged, which refreshes the grid, the list entry
 * and the undo buttons. Settings are copied into the controls on Load and written back by the
 * controls' change handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AOCrafter.Core;
using Zenvodor.Data.AO;
using Zenvodor.Utilities.Undo;

namespace AOCrafter.Admin
{
	/// <summary>
	/// The editor of the process database: tradeskills, processes, the items they use and the
	/// database statistics, one tab each. The drop box beside the tabs holds the items at hand.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Undo history for the Processes tab. The only action this form records is the source and
		/// target swap.
		/// </summary>
		readonly ActionManager mActions = new ActionManager();

		/// <summary>
		/// Owns toolTip and statisticsTimer, so Dispose releases both.
		/// </summary>
		System.ComponentModel.IContainer components;
		private TabControl tabControl;
		private TabPage tradeskillsPage;
		private TabPage processesPage;
		private TabPage itemsPage;
		private TabPage statisticsPage;
		private ListBox tradeskillList;
		private PropertyGrid tradeskillGrid;
		private Button newTradeskillButton;
		private Button saveTradeskillButton;
		private Button deleteTradeskillButton;
		private Label tradeskillProcessesLabel;
		private ListBox tradeskillProcessList;
		private Button addProcessButton;
		private Button removeProcessButton;
		private ListBox processList;
		private PropertyGrid processGrid;
		private Button newProcessButton;
		private Button saveProcessButton;
		private Button deleteProcessButton;
		private Button swapButton;
		private Button undoButton;
		private Button redoButton;
		private TextBox searchBox;
		private Button searchButton;
		private Label gameItemsLabel;
		private ListBox gameItemList;
		private Button makeItemButton;
		private Label savedItemsLabel;
		private ListBox savedItemList;
		private Button toDropBoxButton;
		private Button deleteItemButton;
		private ListView statisticsList;
		private ColumnHeader nameColumn;
		private ColumnHeader countColumn;
		private Button refreshButton;
		private Label refreshedLabel;
		private CheckBox addNewItemsBox;
		private CheckBox autoRefreshBox;
		private NumericUpDown intervalBox;
		private Label secondsLabel;
		private Timer statisticsTimer;
		private Label dropBoxLabel;
		private ListBox dropBoxList;
		private Button sourceButton;
		private Button targetButton;
		private Button resultButton;
		private Button removeItemButton;
		private ToolTip toolTip;

		public MainForm()
		{
			InitializeComponent();
		}

		void OnLoad(object sender, EventArgs e)
		{
			addNewItemsBox.Checked = Program.Settings.AddNewItemsToDropBox;
			// Assigning Value fires OnIntervalChanged when the value differs, which sets the timer
			// interval. A stored value outside 1 to 3600 throws here.
			intervalBox.Value = Program.Settings.StatsRefreshInterval;
			// Checking the box fires OnAutoRefreshChanged, which starts the timer. The interval is
			// set on the line before, so the timer starts at the stored interval. If the stored
			// value is false, no event fires and the timer stays off.
			autoRefreshBox.Checked = Program.Settings.StatsAutoRefresh;
		}

		void OnShown(object sender, EventArgs e)
		{
			// Processes first: the tradeskills then get the same process objects from the cache.
			processList.Items.AddRange(Process.GetAll().ToArray());
			tradeskillList.Items.AddRange(Tradeskill.GetAll().ToArray());
			// The statistics load here once; after that they load on Refresh or on timer ticks.
			RefreshStatistics();
			UpdateUndoButtons();
		}

		#region Tradeskills

		Tradeskill SelectedTradeskill
		{
			get { return tradeskillList.SelectedItem as Tradeskill; }
		}

		void OnTradeskillSelected(object sender, EventArgs e)
		{
			tradeskillGrid.SelectedObject = SelectedTradeskill;
			// The list is rebuilt from the selected tradeskill's Processes each time, so it stays
			// in step after adds and removes.
			tradeskillProcessList.Items.Clear();
			if (SelectedTradeskill != null)
				tradeskillProcessList.Items.AddRange(SelectedTradeskill.Processes.ToArray());
		}

		/// <summary>
		/// Also called from Save with null event arguments, which this handler never reads. Both
		/// callers run only while a tradeskill is selected.
		/// </summary>
		void OnTradeskillValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// Setting the item again redraws its name.
			tradeskillList.Items[tradeskillList.SelectedIndex] = SelectedTradeskill;
		}

		void OnNewTradeskillClicked(object sender, EventArgs e)
		{
			// Add returns the new index. Selecting it fires OnTradeskillSelected, which shows the
			// unsaved tradeskill in the grid.
			tradeskillList.SelectedIndex = tradeskillList.Items.Add(new Tradeskill());
		}

		void OnSaveTradeskillClicked(object sender, EventArgs e)
		{
			if (SelectedTradeskill == null)
				return;
			SelectedTradeskill.Save();
			// Redraws the saved tradeskill's list entry.
			OnTradeskillValueChanged(this, null);
		}

		void OnDeleteTradeskillClicked(object sender, EventArgs e)
		{
			Tradeskill tradeskill = SelectedTradeskill;
			if (tradeskill == null)
				return;
			tradeskill.Delete();
			tradeskillList.Items.Remove(tradeskill);
		}

		void OnAddProcessClicked(object sender, EventArgs e)
		{
			// A null selection arrives as null data and is dropped by the checks in
			// OnProcessAdded.
			OnProcessAdded(this, new DataEventArgs(processList.SelectedItem as Process));
		}

		/// <summary>
		/// Adds a saved process (from the Processes tab) to the selected tradeskill.
		/// </summary>
		void OnProcessAdded(object sender, DataEventArgs e)
		{
			Process process = e.Data as Process;
			// Only stored processes have the id the tradeskill keeps.
			if (SelectedTradeskill == null || process == null || process.Id < 1)
				return;
			SelectedTradeskill.Processes.Add(process);
			// Runs after every change to Processes, both here and in OnRemoveProcessClicked.
			SelectedTradeskill.ResetNodes();
			// Rebuilds the process list shown for the tradeskill.
			OnTradeskillSelected(this, EventArgs.Empty);
		}

		void OnRemoveProcessClicked(object sender, EventArgs e)
		{
			Process process = tradeskillProcessList.SelectedItem as Process;
			if (SelectedTradeskill == null || process == null)
				return;
			SelectedTradeskill.Processes.Remove(process);
			SelectedTradeskill.ResetNodes();
			OnTradeskillSelected(this, EventArgs.Empty);
		}

		#endregion

		#region Processes

		Process SelectedProcess
		{
			get { return processList.SelectedItem as Process; }
		}

		void OnProcessSelected(object sender, EventArgs e)
		{
			processGrid.SelectedObject = SelectedProcess;
		}

		void OnProcessChanged()
		{
			processGrid.Refresh();
			// Setting the item again redraws its name, which is the result's.
			if (processList.SelectedIndex >= 0)
				processList.Items[processList.SelectedIndex] = SelectedProcess;
			UpdateUndoButtons();
		}

		void OnProcessValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			OnProcessChanged();
		}

		void OnNewProcessClicked(object sender, EventArgs e)
		{
			// The new process is only in the list. Saving it needs the source, target and result
			// set from the drop box.
			processList.SelectedIndex = processList.Items.Add(new Process());
		}

		void OnSaveProcessClicked(object sender, EventArgs e)
		{
			Process process = SelectedProcess;
			if (process == null)
				return;
			// For example, a process with a source and a target but no result shows the message
			// and is not saved.
			if (process.Source == null || process.Target == null || process.Result == null) {
				MessageBox.Show("Set the source, target and result from the drop box first.", Text);
				return;
			}
			process.Save();
			OnProcessChanged();
		}

		void OnDeleteProcessClicked(object sender, EventArgs e)
		{
			Process process = SelectedProcess;
			if (process == null)
				return;
			process.Delete();
			processList.Items.Remove(process);
		}

		void OnSwapClicked(object sender, EventArgs e)
		{
			if (SelectedProcess == null)
				return;
			// The swap is recorded as an action on the two named properties of the selected
			// process.
			mActions.RecordAction(new SwapItemsAction(SelectedProcess, "Source", "Target"));
			OnProcessChanged();
		}

		void OnUndoClicked(object sender, EventArgs e)
		{
			// The button is enabled only when CanUndo is true, because UpdateUndoButtons runs
			// after each change.
			mActions.Undo();
			OnProcessChanged();
		}

		void OnRedoClicked(object sender, EventArgs e)
		{
			mActions.Redo();
			OnProcessChanged();
		}

		void UpdateUndoButtons()
		{
			undoButton.Enabled = mActions.CanUndo;
			redoButton.Enabled = mActions.CanRedo;
		}

		#endregion

		#region Items

		void OnSearchClicked(object sender, EventArgs e)
		{
			// For example, "  red  shirt " gives {"red", "shirt"}. Empty text gives an empty
			// array.
			string[] words = searchBox.Text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			gameItemList.Items.Clear();
			gameItemList.Items.AddRange(Item.Search(words).ToArray());
			savedItemList.Items.Clear();
			savedItemList.Items.AddRange(ProcItem.Search(words).ToArray());
		}

		/// <summary>
		/// Makes one item of the selected game items (e.g. its low and high QL versions).
		/// </summary>
		void OnMakeItemClicked(object sender, EventArgs e)
		{
			if (gameItemList.SelectedItems.Count == 0)
				return;
			ProcItem item = new ProcItem();
			// All selected game items go into one ProcItem, which is saved before it is announced.
			foreach (Item selected in gameItemList.SelectedItems)
				item.Items.Add(selected);
			item.Save();
			OnItemCreated(this, new DataEventArgs(item));
		}

		void OnItemCreated(object sender, DataEventArgs e)
		{
			savedItemList.Items.Add(e.Data);
			if (Program.Settings.AddNewItemsToDropBox)
				OnItemsDropped(this, new ItemsEventArgs(new ICrafterData[] { e.Data }));
		}

		void OnToDropBoxClicked(object sender, EventArgs e)
		{
			List<ICrafterData> items = new List<ICrafterData>();
			foreach (ProcItem item in savedItemList.SelectedItems)
				items.Add(item);
			OnItemsDropped(this, new ItemsEventArgs(items.ToArray()));
		}

		void OnDeleteItemClicked(object sender, EventArgs e)
		{
			// The selection is copied first. Removing items from savedItemList while enumerating
			// SelectedItems would change the collection being read.
			List<ProcItem> items = new List<ProcItem>();
			foreach (ProcItem item in savedItemList.SelectedItems)
				items.Add(item);
			foreach (ProcItem item in items) {
				savedItemList.Items.Remove(item);
				// The item is also taken out of the drop box, so the box never offers a deleted
				// item.
				dropBoxList.Items.Remove(item);
				item.Delete();
			}
		}

		#endregion

		#region Drop box

		void OnItemsDropped(object sender, ItemsEventArgs e)
		{
			// Contains compares with Equals, so dropping the same item twice adds it once.
			foreach (ICrafterData item in e.Items)
				if (!dropBoxList.Items.Contains(item))
					dropBoxList.Items.Add(item);
		}

		void OnSetItemClicked(object sender, EventArgs e)
		{
			// The drop box holds ICrafterData, but only a ProcItem can become a process item.
			ProcItem item = dropBoxList.SelectedItem as ProcItem;
			if (SelectedProcess == null || item == null)
				return;
			// All three buttons share this handler. Any sender other than sourceButton or
			// targetButton sets the Result.
			if (sender == sourceButton)
				SelectedProcess.Source = item;
			else if (sender == targetButton)
				SelectedProcess.Target = item;
			else
				SelectedProcess.Result = item;
			OnProcessChanged();
		}

		void OnRemoveItemClicked(object sender, EventArgs e)
		{
			// With no selection, SelectedIndex is -1 and nothing is removed.
			if (dropBoxList.SelectedIndex >= 0)
				dropBoxList.Items.RemoveAt(dropBoxList.SelectedIndex);
		}

		#endregion

		#region Statistics

		void RefreshStatistics()
		{
			statisticsList.Items.Clear();
			// Each statistics row becomes one list line with its name and count.
			foreach (DatabaseStatistics row in Core.DatabaseManager.Statistics())
				statisticsList.Items.Add(new ListViewItem(new string[] { row.Name, row.Count.ToString() }));
			// The {0:T} format is the current culture's long time pattern.
			refreshedLabel.Text = string.Format("Refreshed at {0:T}", DateTime.Now);
		}

		void OnRefreshClicked(object sender, EventArgs e)
		{
			RefreshStatistics();
		}

		void OnStatisticsTimerTick(object sender, EventArgs e)
		{
			RefreshStatistics();
		}

		void OnAddNewItemsChanged(object sender, EventArgs e)
		{
			Program.Settings.AddNewItemsToDropBox = addNewItemsBox.Checked;
		}

		void OnAutoRefreshChanged(object sender, EventArgs e)
		{
			Program.Settings.StatsAutoRefresh = autoRefreshBox.Checked;
			statisticsTimer.Enabled = autoRefreshBox.Checked;
		}

		void OnIntervalChanged(object sender, EventArgs e)
		{
			Program.Settings.StatsRefreshInterval = (int)intervalBox.Value;
			// Converts seconds to milliseconds. The box allows 1 to 3600, so the interval ranges
			// from 1000 to 3,600,000 ms. The default of 30 gives 30000, which matches the designer
			// value.
			statisticsTimer.Interval = (int)intervalBox.Value * 1000;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The drop box and its four buttons sit beside the tab control rather than on a tab, so
		/// they stay visible and usable from every page.
		/// </summary>
		void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			toolTip = new ToolTip(components);
			statisticsTimer = new Timer(components);
			tabControl = new TabControl();
			tradeskillsPage = new TabPage();
			processesPage = new TabPage();
			itemsPage = new TabPage();
			statisticsPage = new TabPage();
			tradeskillList = new ListBox();
			tradeskillGrid = new PropertyGrid();
			newTradeskillButton = new Button();
			saveTradeskillButton = new Button();
			deleteTradeskillButton = new Button();
			tradeskillProcessesLabel = new Label();
			tradeskillProcessList = new ListBox();
			addProcessButton = new Button();
			removeProcessButton = new Button();
			processList = new ListBox();
			processGrid = new PropertyGrid();
			newProcessButton = new Button();
			saveProcessButton = new Button();
			deleteProcessButton = new Button();
			swapButton = new Button();
			undoButton = new Button();
			redoButton = new Button();
			searchBox = new TextBox();
			searchButton = new Button();
			gameItemsLabel = new Label();
			gameItemList = new ListBox();
			makeItemButton = new Button();
			savedItemsLabel = new Label();
			savedItemList = new ListBox();
			toDropBoxButton = new Button();
			deleteItemButton = new Button();
			statisticsList = new ListView();
			nameColumn = new ColumnHeader();
			countColumn = new ColumnHeader();
			refreshButton = new Button();
			refreshedLabel = new Label();
			addNewItemsBox = new CheckBox();
			autoRefreshBox = new CheckBox();
			intervalBox = new NumericUpDown();
			secondsLabel = new Label();
			dropBoxLabel = new Label();
			dropBoxList = new ListBox();
			sourceButton = new Button();
			targetButton = new Button();
			resultButton = new Button();
			removeItemButton = new Button();
			((System.ComponentModel.ISupportInitialize)intervalBox).BeginInit();
			tabControl.SuspendLayout();
			tradeskillsPage.SuspendLayout();
			processesPage.SuspendLayout();
			itemsPage.SuspendLayout();
			statisticsPage.SuspendLayout();
			this.SuspendLayout();
			//
			//tabControl
			//
			tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tabControl.Controls.Add(tradeskillsPage);
			tabControl.Controls.Add(processesPage);
			tabControl.Controls.Add(itemsPage);
			tabControl.Controls.Add(statisticsPage);
			tabControl.Location = new System.Drawing.Point(6, 6);
			tabControl.Name = "tabControl";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new System.Drawing.Size(560, 508);
			tabControl.TabIndex = 0;
			//
			//tradeskillsPage
			//
			tradeskillsPage.Controls.Add(tradeskillList);
			tradeskillsPage.Controls.Add(newTradeskillButton);
			tradeskillsPage.Controls.Add(saveTradeskillButton);
			tradeskillsPage.Controls.Add(deleteTradeskillButton);
			tradeskillsPage.Controls.Add(tradeskillGrid);
			tradeskillsPage.Controls.Add(tradeskillProcessesLabel);
			tradeskillsPage.Controls.Add(tradeskillProcessList);
			tradeskillsPage.Controls.Add(addProcessButton);
			tradeskillsPage.Controls.Add(removeProcessButton);
			tradeskillsPage.Location = new System.Drawing.Point(4, 22);
			tradeskillsPage.Name = "tradeskillsPage";
			tradeskillsPage.Size = new System.Drawing.Size(552, 482);
			tradeskillsPage.Padding = new Padding(3);
			tradeskillsPage.Text = "Tradeskills";
			tradeskillsPage.UseVisualStyleBackColor = true;
			//
			//tradeskillList
			//
			tradeskillList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			tradeskillList.IntegralHeight = false;
			tradeskillList.Location = new System.Drawing.Point(6, 6);
			tradeskillList.Name = "tradeskillList";
			tradeskillList.Size = new System.Drawing.Size(200, 433);
			tradeskillList.TabIndex = 0;
			tradeskillList.SelectedIndexChanged += new EventHandler(OnTradeskillSelected);
			//
			//newTradeskillButton
			//
			newTradeskillButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			newTradeskillButton.Location = new System.Drawing.Point(6, 445);
			newTradeskillButton.Name = "newTradeskillButton";
			newTradeskillButton.Size = new System.Drawing.Size(64, 24);
			newTradeskillButton.TabIndex = 1;
			newTradeskillButton.Text = "New";
			toolTip.SetToolTip(newTradeskillButton, "Add a new tradeskill.");
			newTradeskillButton.UseVisualStyleBackColor = true;
			newTradeskillButton.Click += new EventHandler(OnNewTradeskillClicked);
			//
			//saveTradeskillButton
			//
			saveTradeskillButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			saveTradeskillButton.Location = new System.Drawing.Point(74, 445);
			saveTradeskillButton.Name = "saveTradeskillButton";
			saveTradeskillButton.Size = new System.Drawing.Size(64, 24);
			saveTradeskillButton.TabIndex = 2;
			saveTradeskillButton.Text = "Save";
			toolTip.SetToolTip(saveTradeskillButton, "Save the selected tradeskill.");
			saveTradeskillButton.UseVisualStyleBackColor = true;
			saveTradeskillButton.Click += new EventHandler(OnSaveTradeskillClicked);
			//
			//deleteTradeskillButton
			//
			deleteTradeskillButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			deleteTradeskillButton.Location = new System.Drawing.Point(142, 445);
			deleteTradeskillButton.Name = "deleteTradeskillButton";
			deleteTradeskillButton.Size = new System.Drawing.Size(64, 24);
			deleteTradeskillButton.TabIndex = 3;
			deleteTradeskillButton.Text = "Delete";
			toolTip.SetToolTip(deleteTradeskillButton, "Delete the selected tradeskill.");
			deleteTradeskillButton.UseVisualStyleBackColor = true;
			deleteTradeskillButton.Click += new EventHandler(OnDeleteTradeskillClicked);
			//
			//tradeskillGrid
			//
			tradeskillGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			// Only the tradeskill's own fields: its processes are edited in the list below. (Mono's
			// grid ignores this filter and shows every browsable property.)
			tradeskillGrid.BrowsableAttributes = new System.ComponentModel.AttributeCollection(new System.ComponentModel.CategoryAttribute("Properties"));
			tradeskillGrid.Location = new System.Drawing.Point(212, 6);
			tradeskillGrid.Name = "tradeskillGrid";
			tradeskillGrid.Size = new System.Drawing.Size(334, 300);
			tradeskillGrid.TabIndex = 4;
			tradeskillGrid.ToolbarVisible = false;
			tradeskillGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(OnTradeskillValueChanged);
			//
			//tradeskillProcessesLabel
			//
			tradeskillProcessesLabel.AutoSize = true;
			tradeskillProcessesLabel.Location = new System.Drawing.Point(212, 312);
			tradeskillProcessesLabel.Name = "tradeskillProcessesLabel";
			tradeskillProcessesLabel.Size = new System.Drawing.Size(59, 13);
			tradeskillProcessesLabel.TabIndex = 5;
			tradeskillProcessesLabel.Text = "Processes:";
			//
			//tradeskillProcessList
			//
			tradeskillProcessList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tradeskillProcessList.IntegralHeight = false;
			tradeskillProcessList.Location = new System.Drawing.Point(212, 330);
			tradeskillProcessList.Name = "tradeskillProcessList";
			tradeskillProcessList.Size = new System.Drawing.Size(334, 109);
			tradeskillProcessList.TabIndex = 6;
			//
			//addProcessButton
			//
			addProcessButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			addProcessButton.Location = new System.Drawing.Point(212, 445);
			addProcessButton.Name = "addProcessButton";
			addProcessButton.Size = new System.Drawing.Size(64, 24);
			addProcessButton.TabIndex = 7;
			addProcessButton.Text = "Add";
			toolTip.SetToolTip(addProcessButton, "Add the process selected in Processes.");
			addProcessButton.UseVisualStyleBackColor = true;
			addProcessButton.Click += new EventHandler(OnAddProcessClicked);
			//
			//removeProcessButton
			//
			removeProcessButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			removeProcessButton.Location = new System.Drawing.Point(280, 445);
			removeProcessButton.Name = "removeProcessButton";
			removeProcessButton.Size = new System.Drawing.Size(64, 24);
			removeProcessButton.TabIndex = 8;
			removeProcessButton.Text = "Remove";
			toolTip.SetToolTip(removeProcessButton, "Remove the selected process from the tradeskill.");
			removeProcessButton.UseVisualStyleBackColor = true;
			removeProcessButton.Click += new EventHandler(OnRemoveProcessClicked);
			//
			//processesPage
			//
			processesPage.Controls.Add(processList);
			processesPage.Controls.Add(newProcessButton);
			processesPage.Controls.Add(saveProcessButton);
			processesPage.Controls.Add(deleteProcessButton);
			processesPage.Controls.Add(processGrid);
			processesPage.Controls.Add(swapButton);
			processesPage.Controls.Add(undoButton);
			processesPage.Controls.Add(redoButton);
			processesPage.Location = new System.Drawing.Point(4, 22);
			processesPage.Name = "processesPage";
			processesPage.Size = new System.Drawing.Size(552, 482);
			processesPage.Padding = new Padding(3);
			processesPage.Text = "Processes";
			processesPage.UseVisualStyleBackColor = true;
			//
			//processList
			//
			processList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			processList.IntegralHeight = false;
			processList.Location = new System.Drawing.Point(6, 6);
			processList.Name = "processList";
			processList.Size = new System.Drawing.Size(200, 433);
			processList.TabIndex = 0;
			processList.SelectedIndexChanged += new EventHandler(OnProcessSelected);
			//
			//newProcessButton
			//
			newProcessButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			newProcessButton.Location = new System.Drawing.Point(6, 445);
			newProcessButton.Name = "newProcessButton";
			newProcessButton.Size = new System.Drawing.Size(64, 24);
			newProcessButton.TabIndex = 1;
			newProcessButton.Text = "New";
			toolTip.SetToolTip(newProcessButton, "Add a new process.");
			newProcessButton.UseVisualStyleBackColor = true;
			newProcessButton.Click += new EventHandler(OnNewProcessClicked);
			//
			//saveProcessButton
			//
			saveProcessButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			saveProcessButton.Location = new System.Drawing.Point(74, 445);
			saveProcessButton.Name = "saveProcessButton";
			saveProcessButton.Size = new System.Drawing.Size(64, 24);
			saveProcessButton.TabIndex = 2;
			saveProcessButton.Text = "Save";
			toolTip.SetToolTip(saveProcessButton, "Save the selected process.");
			saveProcessButton.UseVisualStyleBackColor = true;
			saveProcessButton.Click += new EventHandler(OnSaveProcessClicked);
			//
			//deleteProcessButton
			//
			deleteProcessButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			deleteProcessButton.Location = new System.Drawing.Point(142, 445);
			deleteProcessButton.Name = "deleteProcessButton";
			deleteProcessButton.Size = new System.Drawing.Size(64, 24);
			deleteProcessButton.TabIndex = 3;
			deleteProcessButton.Text = "Delete";
			toolTip.SetToolTip(deleteProcessButton, "Delete the selected process.");
			deleteProcessButton.UseVisualStyleBackColor = true;
			deleteProcessButton.Click += new EventHandler(OnDeleteProcessClicked);
			//
			//processGrid
			//
			processGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			processGrid.Location = new System.Drawing.Point(212, 6);
			processGrid.Name = "processGrid";
			processGrid.Size = new System.Drawing.Size(334, 433);
			processGrid.TabIndex = 4;
			processGrid.ToolbarVisible = false;
			processGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(OnProcessValueChanged);
			//
			//swapButton
			//
			swapButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			swapButton.Location = new System.Drawing.Point(212, 445);
			swapButton.Name = "swapButton";
			swapButton.Size = new System.Drawing.Size(64, 24);
			swapButton.TabIndex = 5;
			swapButton.Text = "Swap";
			toolTip.SetToolTip(swapButton, "Swap the source and the target.");
			swapButton.UseVisualStyleBackColor = true;
			swapButton.Click += new EventHandler(OnSwapClicked);
			//
			//undoButton
			//
			undoButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			undoButton.Location = new System.Drawing.Point(280, 445);
			undoButton.Name = "undoButton";
			undoButton.Size = new System.Drawing.Size(64, 24);
			undoButton.TabIndex = 6;
			undoButton.Text = "Undo";
			undoButton.UseVisualStyleBackColor = true;
			undoButton.Click += new EventHandler(OnUndoClicked);
			//
			//redoButton
			//
			redoButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			redoButton.Location = new System.Drawing.Point(348, 445);
			redoButton.Name = "redoButton";
			redoButton.Size = new System.Drawing.Size(64, 24);
			redoButton.TabIndex = 7;
			redoButton.Text = "Redo";
			redoButton.UseVisualStyleBackColor = true;
			redoButton.Click += new EventHandler(OnRedoClicked);
			//
			//itemsPage
			//
			itemsPage.Controls.Add(searchBox);
			itemsPage.Controls.Add(searchButton);
			itemsPage.Controls.Add(gameItemsLabel);
			itemsPage.Controls.Add(gameItemList);
			itemsPage.Controls.Add(makeItemButton);
			itemsPage.Controls.Add(savedItemsLabel);
			itemsPage.Controls.Add(savedItemList);
			itemsPage.Controls.Add(toDropBoxButton);
			itemsPage.Controls.Add(deleteItemButton);
			itemsPage.Location = new System.Drawing.Point(4, 22);
			itemsPage.Name = "itemsPage";
			itemsPage.Size = new System.Drawing.Size(552, 482);
			itemsPage.Padding = new Padding(3);
			itemsPage.Text = "Items";
			itemsPage.UseVisualStyleBackColor = true;
			//
			//searchBox
			//
			searchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			searchBox.Location = new System.Drawing.Point(6, 8);
			searchBox.Name = "searchBox";
			searchBox.Size = new System.Drawing.Size(470, 20);
			searchBox.TabIndex = 0;
			toolTip.SetToolTip(searchBox, "Words of the item name.");
			//
			//searchButton
			//
			searchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			searchButton.Location = new System.Drawing.Point(482, 6);
			searchButton.Name = "searchButton";
			searchButton.Size = new System.Drawing.Size(64, 24);
			searchButton.TabIndex = 1;
			searchButton.Text = "Search";
			searchButton.UseVisualStyleBackColor = true;
			searchButton.Click += new EventHandler(OnSearchClicked);
			//
			//gameItemsLabel
			//
			gameItemsLabel.AutoSize = true;
			gameItemsLabel.Location = new System.Drawing.Point(6, 36);
			gameItemsLabel.Name = "gameItemsLabel";
			gameItemsLabel.Size = new System.Drawing.Size(64, 13);
			gameItemsLabel.TabIndex = 2;
			gameItemsLabel.Text = "Game items:";
			//
			//gameItemList
			//
			gameItemList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gameItemList.IntegralHeight = false;
			gameItemList.Location = new System.Drawing.Point(6, 54);
			gameItemList.Name = "gameItemList";
			gameItemList.SelectionMode = SelectionMode.MultiExtended;
			gameItemList.Size = new System.Drawing.Size(540, 190);
			gameItemList.TabIndex = 3;
			//
			//makeItemButton
			//
			makeItemButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			makeItemButton.Location = new System.Drawing.Point(6, 250);
			makeItemButton.Name = "makeItemButton";
			makeItemButton.Size = new System.Drawing.Size(132, 24);
			makeItemButton.TabIndex = 4;
			makeItemButton.Text = "Make item";
			toolTip.SetToolTip(makeItemButton, "Make one item of the selected game items (e.g. its low and high QL) and save it.");
			makeItemButton.UseVisualStyleBackColor = true;
			makeItemButton.Click += new EventHandler(OnMakeItemClicked);
			//
			//savedItemsLabel
			//
			savedItemsLabel.AutoSize = true;
			savedItemsLabel.Location = new System.Drawing.Point(6, 282);
			savedItemsLabel.Name = "savedItemsLabel";
			savedItemsLabel.Size = new System.Drawing.Size(67, 13);
			savedItemsLabel.TabIndex = 5;
			savedItemsLabel.Text = "Saved items:";
			//
			//savedItemList
			//
			savedItemList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			savedItemList.IntegralHeight = false;
			savedItemList.Location = new System.Drawing.Point(6, 300);
			savedItemList.Name = "savedItemList";
			savedItemList.SelectionMode = SelectionMode.MultiExtended;
			savedItemList.Size = new System.Drawing.Size(540, 139);
			savedItemList.TabIndex = 6;
			//
			//toDropBoxButton
			//
			toDropBoxButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			toDropBoxButton.Location = new System.Drawing.Point(6, 445);
			toDropBoxButton.Name = "toDropBoxButton";
			toDropBoxButton.Size = new System.Drawing.Size(132, 24);
			toDropBoxButton.TabIndex = 7;
			toDropBoxButton.Text = "To drop box";
			toolTip.SetToolTip(toDropBoxButton, "Put the selected saved items in the drop box.");
			toDropBoxButton.UseVisualStyleBackColor = true;
			toDropBoxButton.Click += new EventHandler(OnToDropBoxClicked);
			//
			//deleteItemButton
			//
			deleteItemButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			deleteItemButton.Location = new System.Drawing.Point(142, 445);
			deleteItemButton.Name = "deleteItemButton";
			deleteItemButton.Size = new System.Drawing.Size(64, 24);
			deleteItemButton.TabIndex = 8;
			deleteItemButton.Text = "Delete";
			toolTip.SetToolTip(deleteItemButton, "Delete the selected saved items.");
			deleteItemButton.UseVisualStyleBackColor = true;
			deleteItemButton.Click += new EventHandler(OnDeleteItemClicked);
			//
			//statisticsPage
			//
			statisticsPage.Controls.Add(statisticsList);
			statisticsPage.Controls.Add(refreshButton);
			statisticsPage.Controls.Add(refreshedLabel);
			statisticsPage.Controls.Add(addNewItemsBox);
			statisticsPage.Controls.Add(autoRefreshBox);
			statisticsPage.Controls.Add(intervalBox);
			statisticsPage.Controls.Add(secondsLabel);
			statisticsPage.Location = new System.Drawing.Point(4, 22);
			statisticsPage.Name = "statisticsPage";
			statisticsPage.Size = new System.Drawing.Size(552, 482);
			statisticsPage.Padding = new Padding(3);
			statisticsPage.Text = "Statistics";
			statisticsPage.UseVisualStyleBackColor = true;
			//
			//statisticsList
			//
			statisticsList.Columns.AddRange(new ColumnHeader[] { nameColumn, countColumn });
			statisticsList.FullRowSelect = true;
			statisticsList.Location = new System.Drawing.Point(6, 6);
			statisticsList.Name = "statisticsList";
			statisticsList.Size = new System.Drawing.Size(300, 200);
			statisticsList.TabIndex = 0;
			statisticsList.View = View.Details;
			//
			//nameColumn
			//
			nameColumn.Text = "Name";
			nameColumn.Width = 180;
			//
			//countColumn
			//
			countColumn.Text = "Count";
			countColumn.TextAlign = HorizontalAlignment.Right;
			countColumn.Width = 90;
			//
			//refreshButton
			//
			refreshButton.Location = new System.Drawing.Point(6, 212);
			refreshButton.Name = "refreshButton";
			refreshButton.Size = new System.Drawing.Size(64, 24);
			refreshButton.TabIndex = 1;
			refreshButton.Text = "Refresh";
			refreshButton.UseVisualStyleBackColor = true;
			refreshButton.Click += new EventHandler(OnRefreshClicked);
			//
			//refreshedLabel
			//
			refreshedLabel.AutoSize = true;
			refreshedLabel.Location = new System.Drawing.Point(76, 217);
			refreshedLabel.Name = "refreshedLabel";
			refreshedLabel.Size = new System.Drawing.Size(0, 13);
			refreshedLabel.TabIndex = 2;
			//
			//addNewItemsBox
			//
			addNewItemsBox.AutoSize = true;
			addNewItemsBox.Location = new System.Drawing.Point(6, 252);
			addNewItemsBox.Name = "addNewItemsBox";
			addNewItemsBox.Size = new System.Drawing.Size(170, 17);
			addNewItemsBox.TabIndex = 3;
			addNewItemsBox.Text = "Add new items to the drop box";
			addNewItemsBox.UseVisualStyleBackColor = true;
			addNewItemsBox.CheckedChanged += new EventHandler(OnAddNewItemsChanged);
			//
			//autoRefreshBox
			//
			autoRefreshBox.AutoSize = true;
			autoRefreshBox.Location = new System.Drawing.Point(6, 278);
			autoRefreshBox.Name = "autoRefreshBox";
			autoRefreshBox.Size = new System.Drawing.Size(150, 17);
			autoRefreshBox.TabIndex = 4;
			autoRefreshBox.Text = "Refresh the statistics every";
			autoRefreshBox.UseVisualStyleBackColor = true;
			autoRefreshBox.CheckedChanged += new EventHandler(OnAutoRefreshChanged);
			//
			//intervalBox
			//
			intervalBox.Location = new System.Drawing.Point(176, 276);
			intervalBox.Maximum = 3600;
			intervalBox.Minimum = 1;
			intervalBox.Name = "intervalBox";
			intervalBox.Size = new System.Drawing.Size(56, 20);
			intervalBox.TabIndex = 5;
			intervalBox.Value = 30;
			intervalBox.ValueChanged += new EventHandler(OnIntervalChanged);
			//
			//secondsLabel
			//
			secondsLabel.AutoSize = true;
			secondsLabel.Location = new System.Drawing.Point(238, 279);
			secondsLabel.Name = "secondsLabel";
			secondsLabel.Size = new System.Drawing.Size(47, 13);
			secondsLabel.TabIndex = 6;
			secondsLabel.Text = "seconds";
			//
			//statisticsTimer
			//
			statisticsTimer.Interval = 30000;
			statisticsTimer.Tick += new EventHandler(OnStatisticsTimerTick);
			//
			//dropBoxLabel
			//
			dropBoxLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			dropBoxLabel.AutoSize = true;
			dropBoxLabel.Location = new System.Drawing.Point(572, 10);
			dropBoxLabel.Name = "dropBoxLabel";
			dropBoxLabel.Size = new System.Drawing.Size(54, 13);
			dropBoxLabel.TabIndex = 1;
			dropBoxLabel.Text = "Drop box:";
			//
			//dropBoxList
			//
			dropBoxList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			dropBoxList.IntegralHeight = false;
			dropBoxList.Location = new System.Drawing.Point(572, 28);
			dropBoxList.Name = "dropBoxList";
			dropBoxList.Size = new System.Drawing.Size(182, 426);
			dropBoxList.TabIndex = 2;
			toolTip.SetToolTip(dropBoxList, "The items at hand.");
			//
			//sourceButton
			//
			sourceButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			sourceButton.Location = new System.Drawing.Point(572, 460);
			sourceButton.Name = "sourceButton";
			sourceButton.Size = new System.Drawing.Size(58, 24);
			sourceButton.TabIndex = 3;
			sourceButton.Text = "Source";
			toolTip.SetToolTip(sourceButton, "Set the item as the selected process's source.");
			sourceButton.UseVisualStyleBackColor = true;
			sourceButton.Click += new EventHandler(OnSetItemClicked);
			//
			//targetButton
			//
			targetButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			targetButton.Location = new System.Drawing.Point(634, 460);
			targetButton.Name = "targetButton";
			targetButton.Size = new System.Drawing.Size(58, 24);
			targetButton.TabIndex = 4;
			targetButton.Text = "Target";
			toolTip.SetToolTip(targetButton, "Set the item as the selected process's target.");
			targetButton.UseVisualStyleBackColor = true;
			targetButton.Click += new EventHandler(OnSetItemClicked);
			//
			//resultButton
			//
			resultButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			resultButton.Location = new System.Drawing.Point(696, 460);
			resultButton.Name = "resultButton";
			resultButton.Size = new System.Drawing.Size(58, 24);
			resultButton.TabIndex = 5;
			resultButton.Text = "Result";
			toolTip.SetToolTip(resultButton, "Set the item as the selected process's result.");
			resultButton.UseVisualStyleBackColor = true;
			resultButton.Click += new EventHandler(OnSetItemClicked);
			//
			//removeItemButton
			//
			removeItemButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			removeItemButton.Location = new System.Drawing.Point(572, 488);
			removeItemButton.Name = "removeItemButton";
			removeItemButton.Size = new System.Drawing.Size(182, 24);
			removeItemButton.TabIndex = 6;
			removeItemButton.Text = "Remove from drop box";
			removeItemButton.UseVisualStyleBackColor = true;
			removeItemButton.Click += new EventHandler(OnRemoveItemClicked);
			//
			//MainForm
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(760, 520);
			Controls.Add(tabControl);
			Controls.Add(dropBoxLabel);
			Controls.Add(dropBoxList);
			Controls.Add(sourceButton);
			Controls.Add(targetButton);
			Controls.Add(resultButton);
			Controls.Add(removeItemButton);
			MinimumSize = new System.Drawing.Size(776, 558);
			Name = "MainForm";
			Text = "AOCrafter Admin";
			Load += new EventHandler(OnLoad);
			Shown += new EventHandler(OnShown);
			((System.ComponentModel.ISupportInitialize)intervalBox).EndInit();
			tabControl.ResumeLayout(false);
			tradeskillsPage.ResumeLayout(false);
			tradeskillsPage.PerformLayout();
			processesPage.ResumeLayout(false);
			itemsPage.ResumeLayout(false);
			itemsPage.PerformLayout();
			statisticsPage.ResumeLayout(false);
			statisticsPage.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
