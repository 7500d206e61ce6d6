namespace ixneRel.WF
{
    partial class FrmViewer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmViewer));
            this.tbcDocs = new System.Windows.Forms.TabControl();
            this.tbPdf = new System.Windows.Forms.TabPage();
            this.wbrPdfViewer = new System.Windows.Forms.WebBrowser();
            this.tbXmlFormatted = new System.Windows.Forms.TabPage();
            this.wbrXmlFormatter = new System.Windows.Forms.WebBrowser();
            this.tbText = new System.Windows.Forms.TabPage();
            this.txtXmlViewer = new System.Windows.Forms.TextBox();
            this.tbListView = new System.Windows.Forms.TabPage();
            this.lvwCancellations = new System.Windows.Forms.ListView();
            this.colUuid = new System.Windows.Forms.ColumnHeader();
            this.colState = new System.Windows.Forms.ColumnHeader();
            this.lblListViewComplement = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.lblMsg = new System.Windows.Forms.Label();
            this.btnSendByEmail = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.colSerieFolio = new System.Windows.Forms.ColumnHeader();
            this.tbcDocs.SuspendLayout();
            this.tbPdf.SuspendLayout();
            this.tbXmlFormatted.SuspendLayout();
            this.tbText.SuspendLayout();
            this.tbListView.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbcDocs
            // 
            this.tbcDocs.Controls.Add(this.tbPdf);
            this.tbcDocs.Controls.Add(this.tbXmlFormatted);
            this.tbcDocs.Controls.Add(this.tbText);
            this.tbcDocs.Controls.Add(this.tbListView);
            this.tbcDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbcDocs.Location = new System.Drawing.Point(0, 0);
            this.tbcDocs.Name = "tbcDocs";
            this.tbcDocs.SelectedIndex = 0;
            this.tbcDocs.Size = new System.Drawing.Size(730, 442);
            this.tbcDocs.TabIndex = 0;
            // 
            // tbPdf
            // 
            this.tbPdf.Controls.Add(this.wbrPdfViewer);
            this.tbPdf.Location = new System.Drawing.Point(4, 22);
            this.tbPdf.Name = "tbPdf";
            this.tbPdf.Padding = new System.Windows.Forms.Padding(3);
            this.tbPdf.Size = new System.Drawing.Size(599, 416);
            this.tbPdf.TabIndex = 0;
            this.tbPdf.Text = "PDF";
            this.tbPdf.UseVisualStyleBackColor = true;
            // 
            // wbrPdfViewer
            // 
            this.wbrPdfViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbrPdfViewer.Location = new System.Drawing.Point(3, 3);
            this.wbrPdfViewer.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbrPdfViewer.Name = "wbrPdfViewer";
            this.wbrPdfViewer.Size = new System.Drawing.Size(593, 410);
            this.wbrPdfViewer.TabIndex = 0;
            // 
            // tbXmlFormatted
            // 
            this.tbXmlFormatted.Controls.Add(this.wbrXmlFormatter);
            this.tbXmlFormatted.Location = new System.Drawing.Point(4, 22);
            this.tbXmlFormatted.Name = "tbXmlFormatted";
            this.tbXmlFormatted.Size = new System.Drawing.Size(599, 416);
            this.tbXmlFormatted.TabIndex = 2;
            this.tbXmlFormatted.Text = "XML";
            this.tbXmlFormatted.UseVisualStyleBackColor = true;
            // 
            // wbrXmlFormatter
            // 
            this.wbrXmlFormatter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbrXmlFormatter.Location = new System.Drawing.Point(0, 0);
            this.wbrXmlFormatter.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbrXmlFormatter.Name = "wbrXmlFormatter";
            this.wbrXmlFormatter.Size = new System.Drawing.Size(599, 416);
            this.wbrXmlFormatter.TabIndex = 0;
            // 
            // tbText
            // 
            this.tbText.Controls.Add(this.txtXmlViewer);
            this.tbText.Location = new System.Drawing.Point(4, 22);
            this.tbText.Name = "tbText";
            this.tbText.Padding = new System.Windows.Forms.Padding(3);
            this.tbText.Size = new System.Drawing.Size(599, 416);
            this.tbText.TabIndex = 1;
            this.tbText.Text = "Texto";
            this.tbText.UseVisualStyleBackColor = true;
            // 
            // txtXmlViewer
            // 
            this.txtXmlViewer.BackColor = System.Drawing.Color.White;
            this.txtXmlViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtXmlViewer.Location = new System.Drawing.Point(3, 3);
            this.txtXmlViewer.Multiline = true;
            this.txtXmlViewer.Name = "txtXmlViewer";
            this.txtXmlViewer.ReadOnly = true;
            this.txtXmlViewer.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtXmlViewer.Size = new System.Drawing.Size(593, 410);
            this.txtXmlViewer.TabIndex = 0;
            // 
            // tbListView
            // 
            this.tbListView.Controls.Add(this.lvwCancellations);
            this.tbListView.Controls.Add(this.lblListViewComplement);
            this.tbListView.Location = new System.Drawing.Point(4, 22);
            this.tbListView.Name = "tbListView";
            this.tbListView.Size = new System.Drawing.Size(722, 416);
            this.tbListView.TabIndex = 3;
            this.tbListView.Text = "Cancelaciones";
            this.tbListView.UseVisualStyleBackColor = true;
            // 
            // lvwCancellations
            // 
            this.lvwCancellations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSerieFolio,
            this.colUuid,
            this.colState});
            this.lvwCancellations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwCancellations.FullRowSelect = true;
            this.lvwCancellations.GridLines = true;
            this.lvwCancellations.HideSelection = false;
            this.lvwCancellations.Location = new System.Drawing.Point(0, 0);
            this.lvwCancellations.MultiSelect = false;
            this.lvwCancellations.Name = "lvwCancellations";
            this.lvwCancellations.Size = new System.Drawing.Size(722, 381);
            this.lvwCancellations.TabIndex = 0;
            this.lvwCancellations.UseCompatibleStateImageBehavior = false;
            this.lvwCancellations.View = System.Windows.Forms.View.Details;
            // 
            // colUuid
            // 
            this.colUuid.Text = "Folio fiscal (UUID)";
            this.colUuid.Width = 239;
            // 
            // colState
            // 
            this.colState.Text = "Estado";
            this.colState.Width = 459;
            // 
            // lblListViewComplement
            // 
            this.lblListViewComplement.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblListViewComplement.Location = new System.Drawing.Point(0, 381);
            this.lblListViewComplement.Name = "lblListViewComplement";
            this.lblListViewComplement.Size = new System.Drawing.Size(722, 35);
            this.lblListViewComplement.TabIndex = 1;
            this.lblListViewComplement.Text = "label1";
            this.lblListViewComplement.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.lblMsg);
            this.pnlButtons.Controls.Add(this.btnSendByEmail);
            this.pnlButtons.Controls.Add(this.btnClose);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 442);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(730, 43);
            this.pnlButtons.TabIndex = 1;
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMsg.Location = new System.Drawing.Point(4, 11);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(232, 16);
            this.lblMsg.TabIndex = 11;
            this.lblMsg.Text = "Factura timbrada correctamente.";
            // 
            // btnSendByEmail
            // 
            this.btnSendByEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSendByEmail.Location = new System.Drawing.Point(536, 8);
            this.btnSendByEmail.Name = "btnSendByEmail";
            this.btnSendByEmail.Size = new System.Drawing.Size(101, 23);
            this.btnSendByEmail.TabIndex = 1;
            this.btnSendByEmail.Text = "&Enviar por Correo";
            this.btnSendByEmail.UseVisualStyleBackColor = true;
            this.btnSendByEmail.Click += new System.EventHandler(this.btnSendByEmail_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(643, 8);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "&Cerrar";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // colSerieFolio
            // 
            this.colSerieFolio.Text = "Folio";
            // 
            // FrmViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(730, 485);
            this.Controls.Add(this.tbcDocs);
            this.Controls.Add(this.pnlButtons);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmViewer";
            this.Text = "FrmViewer";
            this.Shown += new System.EventHandler(this.FrmViewer_Shown);
            this.tbcDocs.ResumeLayout(false);
            this.tbPdf.ResumeLayout(false);
            this.tbXmlFormatted.ResumeLayout(false);
            this.tbText.ResumeLayout(false);
            this.tbText.PerformLayout();
            this.tbListView.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.pnlButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tbcDocs;
        private System.Windows.Forms.TabPage tbPdf;
        private System.Windows.Forms.WebBrowser wbrPdfViewer;
        private System.Windows.Forms.TabPage tbText;
        private System.Windows.Forms.TextBox txtXmlViewer;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnSendByEmail;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.TabPage tbXmlFormatted;
        private System.Windows.Forms.TabPage tbListView;
        private System.Windows.Forms.ListView lvwCancellations;
        private System.Windows.Forms.Label lblListViewComplement;
        private System.Windows.Forms.ColumnHeader colUuid;
        private System.Windows.Forms.ColumnHeader colState;
        private System.Windows.Forms.WebBrowser wbrXmlFormatter;
        private System.Windows.Forms.ColumnHeader colSerieFolio;
    }
}
