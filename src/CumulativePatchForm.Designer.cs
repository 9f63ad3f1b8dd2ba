using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CumulativePatch
{
    public partial class CumulativePatchForm
    {
        private IContainer components;
        private Label formLabel;
        private PictureBox patchIcon;
        private Label formDescription;
        private Button CancelBtn;
        private Button ProceedBtn;
        private Label updateLabel;
        private ImageList progressIcons;
        private GroupBox patchDescriptionHeader;
        private DataGridView instancesToPatchGrid;
        private Label updatesAvail;
        private Label versionOfPatcher;
        private BindingSource instancesToPatchCollectionBindingSource;
        private DataGridViewCheckBoxColumn IsChecked;
        private DataGridViewImageColumn installedIconDataGridViewImageColumn;
        private DataGridViewTextBoxColumn pathToInstanceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn versionDataGridViewTextBoxColumn;
        private DataGridViewImageColumn ProgressIconUpdate;
        private ImageList defaultIcon;
        private TextBox descriptionOfPatch;

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CumulativePatchForm));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            this.formLabel = new Label();
            this.patchIcon = new PictureBox();
            this.formDescription = new Label();
            this.CancelBtn = new Button();
            this.ProceedBtn = new Button();
            this.updateLabel = new Label();
            this.progressIcons = new ImageList(this.components);
            this.patchDescriptionHeader = new GroupBox();
            this.descriptionOfPatch = new TextBox();
            this.instancesToPatchGrid = new DataGridView();
            this.IsChecked = new DataGridViewCheckBoxColumn();
            this.ProgressIconUpdate = new DataGridViewImageColumn();
            this.updatesAvail = new Label();
            this.versionOfPatcher = new Label();
            this.defaultIcon = new ImageList(this.components);
            this.installedIconDataGridViewImageColumn = new DataGridViewImageColumn();
            this.pathToInstanceDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.versionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.instancesToPatchCollectionBindingSource = new BindingSource(this.components);
            ((ISupportInitialize)(this.patchIcon)).BeginInit();
            this.patchDescriptionHeader.SuspendLayout();
            ((ISupportInitialize)(this.instancesToPatchGrid)).BeginInit();
            ((ISupportInitialize)(this.instancesToPatchCollectionBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // formLabel
            // 
            this.formLabel.AutoSize = true;
            this.formLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.formLabel.Location = new Point(113, 30);
            this.formLabel.Name = "formLabel";
            this.formLabel.Size = new Size(290, 20);
            this.formLabel.TabIndex = 1;
            this.formLabel.Text = "Software Powered by Daldaren Update";
            // 
            // patchIcon
            // 
            this.patchIcon.Image = ((Image)(resources.GetObject("patchIcon.Image")));
            this.patchIcon.Location = new Point(12, 13);
            this.patchIcon.Name = "patchIcon";
            this.patchIcon.Size = new Size(95, 91);
            this.patchIcon.TabIndex = 2;
            this.patchIcon.TabStop = false;
            // 
            // formDescription
            // 
            this.formDescription.Location = new Point(113, 50);
            this.formDescription.Name = "formDescription";
            this.formDescription.Size = new Size(384, 29);
            this.formDescription.TabIndex = 3;
            this.formDescription.Text = "This utility allows you to update any matching major and minor versions of Software Powered by DaldaRen:";
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Location = new Point(423, 513);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new Size(75, 23);
            this.CancelBtn.TabIndex = 4;
            this.CancelBtn.Text = "&Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // ProceedBtn
            // 
            this.ProceedBtn.Location = new Point(342, 513);
            this.ProceedBtn.Name = "ProceedBtn";
            this.ProceedBtn.Size = new Size(75, 23);
            this.ProceedBtn.TabIndex = 5;
            this.ProceedBtn.Text = "Proceed";
            this.ProceedBtn.UseVisualStyleBackColor = true;
            this.ProceedBtn.Click += new System.EventHandler(this.ProceedBtn_Click);
            // 
            // updateLabel
            // 
            this.updateLabel.AutoSize = true;
            this.updateLabel.Location = new Point(12, 121);
            this.updateLabel.Name = "updateLabel";
            this.updateLabel.Size = new Size(50, 13);
            this.updateLabel.TabIndex = 6;
            this.updateLabel.Text = "Updates:";
            // 
            // progressIcons
            // 
            this.progressIcons.ImageStream = ((ImageListStreamer)(resources.GetObject("progressIcons.ImageStream")));
            this.progressIcons.TransparentColor = Color.Transparent;
            this.progressIcons.Images.SetKeyName(0, "GreenCheck.ico");
            this.progressIcons.Images.SetKeyName(1, "RedX.ico");
            this.progressIcons.Images.SetKeyName(2, "transparent.ico");
            this.progressIcons.Images.SetKeyName(3, "UnableToUpdate.ico");
            // 
            // patchDescriptionHeader
            // 
            this.patchDescriptionHeader.Controls.Add(this.descriptionOfPatch);
            this.patchDescriptionHeader.Location = new Point(15, 408);
            this.patchDescriptionHeader.Name = "patchDescriptionHeader";
            this.patchDescriptionHeader.Size = new Size(483, 96);
            this.patchDescriptionHeader.TabIndex = 9;
            this.patchDescriptionHeader.TabStop = false;
            this.patchDescriptionHeader.Text = "Details";
            // 
            // descriptionOfPatch
            // 
            this.descriptionOfPatch.BackColor = Color.White;
            this.descriptionOfPatch.BorderStyle = BorderStyle.None;
            this.descriptionOfPatch.Location = new Point(6, 19);
            this.descriptionOfPatch.Multiline = true;
            this.descriptionOfPatch.Name = "descriptionOfPatch";
            this.descriptionOfPatch.ReadOnly = true;
            this.descriptionOfPatch.ScrollBars = ScrollBars.Both;
            this.descriptionOfPatch.Size = new Size(471, 71);
            this.descriptionOfPatch.TabIndex = 1;
            // 
            // instancesToPatchGrid
            // 
            this.instancesToPatchGrid.AllowUserToAddRows = false;
            this.instancesToPatchGrid.AllowUserToDeleteRows = false;
            this.instancesToPatchGrid.AllowUserToResizeColumns = false;
            this.instancesToPatchGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.White;
            this.instancesToPatchGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.instancesToPatchGrid.AutoGenerateColumns = false;
            this.instancesToPatchGrid.BackgroundColor = SystemColors.Window;
            this.instancesToPatchGrid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.instancesToPatchGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.instancesToPatchGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.IsChecked,
                this.installedIconDataGridViewImageColumn,
                this.pathToInstanceDataGridViewTextBoxColumn,
                this.versionDataGridViewTextBoxColumn,
                this.ProgressIconUpdate});
            this.instancesToPatchGrid.DataSource = this.instancesToPatchCollectionBindingSource;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.NullValue = null;
            dataGridViewCellStyle2.SelectionBackColor = Color.LightSteelBlue;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.instancesToPatchGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.instancesToPatchGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.instancesToPatchGrid.GridColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.instancesToPatchGrid.Location = new Point(15, 137);
            this.instancesToPatchGrid.MultiSelect = false;
            this.instancesToPatchGrid.Name = "instancesToPatchGrid";
            this.instancesToPatchGrid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.Padding = new Padding(5, 0, 5, 0);
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.instancesToPatchGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.instancesToPatchGrid.RowHeadersVisible = false;
            this.instancesToPatchGrid.ScrollBars = ScrollBars.Vertical;
            this.instancesToPatchGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.instancesToPatchGrid.ShowEditingIcon = false;
            this.instancesToPatchGrid.Size = new Size(483, 265);
            this.instancesToPatchGrid.TabIndex = 10;
            this.instancesToPatchGrid.RowPrePaint += new DataGridViewRowPrePaintEventHandler(this.instancesToPatchGrid_RowPrePaint);
            this.instancesToPatchGrid.RowPostPaint += new DataGridViewRowPostPaintEventHandler(this.instancesToPatchGrid_RowPostPaint);
            this.instancesToPatchGrid.CellPainting += new DataGridViewCellPaintingEventHandler(this.instancesToPatchGrid_CellPainting);
            this.instancesToPatchGrid.SelectionChanged += new System.EventHandler(this.instancesToPatchGrid_SelectionChanged);
            this.instancesToPatchGrid.CellContentClick += new DataGridViewCellEventHandler(this.instancesToPatchGrid_CellContentClick);
            // 
            // IsChecked
            // 
            this.IsChecked.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.IsChecked.DataPropertyName = "IsChecked";
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.NullValue = false;
            dataGridViewCellStyle4.Padding = new Padding(3);
            this.IsChecked.DefaultCellStyle = dataGridViewCellStyle4;
            this.IsChecked.HeaderText = "";
            this.IsChecked.Name = "IsChecked";
            this.IsChecked.Width = 5;
            // 
            // ProgressIconUpdate
            // 
            this.ProgressIconUpdate.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.ProgressIconUpdate.DataPropertyName = "ProgressIconUpdate";
            this.ProgressIconUpdate.HeaderText = "Progress";
            this.ProgressIconUpdate.Name = "ProgressIconUpdate";
            this.ProgressIconUpdate.Width = 54;
            // 
            // updatesAvail
            // 
            this.updatesAvail.AutoSize = true;
            this.updatesAvail.Location = new Point(59, 121);
            this.updatesAvail.Name = "updatesAvail";
            this.updatesAvail.Size = new Size(0, 13);
            this.updatesAvail.TabIndex = 11;
            // 
            // versionOfPatcher
            // 
            this.versionOfPatcher.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.versionOfPatcher.Location = new Point(116, 79);
            this.versionOfPatcher.Name = "versionOfPatcher";
            this.versionOfPatcher.Size = new Size(382, 25);
            this.versionOfPatcher.TabIndex = 13;
            this.versionOfPatcher.Text = "3.xx.x.x";
            this.versionOfPatcher.TextAlign = ContentAlignment.TopCenter;
            // 
            // defaultIcon
            // 
            this.defaultIcon.ImageStream = ((ImageListStreamer)(resources.GetObject("defaultIcon.ImageStream")));
            this.defaultIcon.TransparentColor = Color.Transparent;
            this.defaultIcon.Images.SetKeyName(0, "app.ico");
            // 
            // installedIconDataGridViewImageColumn
            // 
            this.installedIconDataGridViewImageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.installedIconDataGridViewImageColumn.DataPropertyName = "InstalledIcon";
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.NullValue = resources.GetObject("dataGridViewCellStyle3.NullValue");
            dataGridViewCellStyle5.Padding = new Padding(3);
            this.installedIconDataGridViewImageColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.installedIconDataGridViewImageColumn.HeaderText = "";
            this.installedIconDataGridViewImageColumn.Name = "installedIconDataGridViewImageColumn";
            this.installedIconDataGridViewImageColumn.Width = 5;
            // 
            // pathToInstanceDataGridViewTextBoxColumn
            // 
            this.pathToInstanceDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.pathToInstanceDataGridViewTextBoxColumn.DataPropertyName = "PathToInstance";
            this.pathToInstanceDataGridViewTextBoxColumn.HeaderText = "Location";
            this.pathToInstanceDataGridViewTextBoxColumn.Name = "pathToInstanceDataGridViewTextBoxColumn";
            // 
            // versionDataGridViewTextBoxColumn
            // 
            this.versionDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.versionDataGridViewTextBoxColumn.DataPropertyName = "Version";
            dataGridViewCellStyle6.Padding = new Padding(3);
            this.versionDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle6;
            this.versionDataGridViewTextBoxColumn.HeaderText = "Version";
            this.versionDataGridViewTextBoxColumn.Name = "versionDataGridViewTextBoxColumn";
            this.versionDataGridViewTextBoxColumn.Width = 5;
            // 
            // instancesToPatchCollectionBindingSource
            // 
            this.instancesToPatchCollectionBindingSource.DataSource = typeof(InstancesToPatchCollection);
            // 
            // CumulativePatchForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new Size(515, 548);
            this.ControlBox = false;
            this.Controls.Add(this.versionOfPatcher);
            this.Controls.Add(this.updatesAvail);
            this.Controls.Add(this.instancesToPatchGrid);
            this.Controls.Add(this.patchDescriptionHeader);
            this.Controls.Add(this.updateLabel);
            this.Controls.Add(this.ProceedBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.formDescription);
            this.Controls.Add(this.patchIcon);
            this.Controls.Add(this.formLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CumulativePatchForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            ((ISupportInitialize)(this.patchIcon)).EndInit();
            this.patchDescriptionHeader.ResumeLayout(false);
            this.patchDescriptionHeader.PerformLayout();
            ((ISupportInitialize)(this.instancesToPatchGrid)).EndInit();
            ((ISupportInitialize)(this.instancesToPatchCollectionBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
