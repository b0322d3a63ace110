/*
 * Hosts the email archive dialog. The user types a project number, picks matches from an
 * owner-drawn result list, sees the chosen projects as panels in a flow panel, and then archives,
 * copies or deletes the selected emails. The form holds little logic itself: it builds six helper
 * objects, passes each one a reference to itself, and exposes its private designer controls to
 * them through internal accessor properties. Search events are wired to ProjectSearchHandler, the
 * three action buttons to EmailArchivingActions and the sign-out link to SessionManager. The
 * constructor's order matters: controls exist and are scaled before the helpers are built, and the
 * theme is set before general styling runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EmailArchive.Constants;
using EmailArchive.CustomControls;
using EmailArchive.Helpers.Theme;
using EmailArchive.Models;
using EmailArchive.Properties;

namespace EmailArchive.Forms.EmailArchive
{
    public class EmailArchiveForm : BaseForm
    {
        /// <summary>
        /// Set only in the constructor, and true only when the form was opened with
        /// FormMode.DEFAULT.
        /// </summary>
        internal readonly bool isOnDefaultMode = false;
        internal readonly ThemePalette Theme;
        public List<ArchiveItem> selectedEmails;
        public ArchiveItem sentEmail;
        /// <summary>
        /// Cleared, together with hiding the result list, when the form background is clicked.
        /// </summary>
        internal bool isProjectNumberJustSelected = false;
        /// <summary>
        /// Read once from application settings when the form is built, so a changed setting only
        /// takes effect on a new form.
        /// </summary>
        internal readonly int maxProjectNumbers = Settings.Default.MaxProjectNumbers;
        
        internal readonly EmailArchivingActions emailArchivingActions;
        internal readonly LayoutManager layoutManager;
        internal readonly ModeRenderer modeRenderer;
        internal readonly ProjectSearchHandler projectSearchHandler;
        internal readonly SessionManager sessionManager;
        internal readonly ThemeStyler themeStyler;
        
        /// <summary>
        /// These read-only accessors let the helper classes, which receive this form in their
        /// constructors, reach the private designer fields declared at the end of the class.
        /// </summary>
        internal BorderedTextBox ProjectNumberTextBoxControl => ProjectNumberTextBox;
        internal ThemedListBoxWithBorder ProjectSearchResultsContainerControl => ProjectSearchResultsContainer;
        internal Button CancelButtonControl => CancelButton;
        internal Button ArchiveButtonControl => ArchiveButton;
        internal PictureBox ArchiveIcon_LightControl => ArchiveIcon_Light;
        internal PictureBox ArchiveIcon_DarkControl => ArchiveIcon_Dark;
        internal Button CopyButtonControl => CopyButton;
        internal PictureBox CopyIcon_LightControl => CopyIcon_Light;
        internal PictureBox CopyIcon_DarkControl => CopyIcon_Dark;
        internal Button DeleteButtonControl => DeleteButton;
        internal PictureBox DeleteIcon_LightControl => DeleteIcon_Light;
        internal PictureBox DeleteIcon_DarkControl => DeleteIcon_Dark;
        internal FlowLayoutPanel SelectedProjectsPanelControl => SelectedProjectsPanel;
        internal Panel FooterBoxControl => FooterBox;
        internal PictureBox FooterIcon_LightControl => FooterIcon_Light;
        internal PictureBox FooterIcon_DarkControl => FooterIcon_Dark;
        internal Label FooterHelpLabelControl => FooterHelpLabel;
        internal LinkLabel SignedInUserLabelWithLinkControl => SignedInUserLabelWithLink;
        internal Panel ArchiveActionButtonsPanelControl => ArchiveActionButtonsPanel;
        internal Label TitleControl => Title;
        internal Label EmailSummaryLabelControl => EmailSummaryLabel;
        internal RichTextBox EmailSummaryContentControl => EmailSummaryContent;
        internal Label ProjectNumberLabelControl => ProjectNumberLabel;

        public EmailArchiveForm(FormMode mode)
        {
            InitializeComponent();
            
            // MUST BE FIRST to make sure all components are rendered with scaled padding/size
            this.PerformAutoScale();
            
            // Initialize managers after InitializeComponent() to ensure controls are accessible
            layoutManager = new LayoutManager(this);
            emailArchivingActions = new EmailArchivingActions(this);
            projectSearchHandler = new ProjectSearchHandler(this);
            sessionManager = new SessionManager(this);
            themeStyler = new ThemeStyler(this);
            modeRenderer = new ModeRenderer(this);
            
            // Detect the theme of the Office application once during initialization
            var officeTheme = OfficeThemeDetector.GetAddinsTheme();

            // This uses the same mapping as BorderedTextBox: BLACK and DARKGREY give the dark
            // palette, and any other code gives the light one. Theme is assigned after the helpers
            // are constructed, so a helper can only read it from code that runs later, such as
            // HandleGeneralStyling below.
            switch (officeTheme.Code)
            {
                case OfficeThemes.BLACK:
                case OfficeThemes.DARKGREY:
                    Theme = ThemePalettes.Dark;
                    break;
                default:
                    Theme = ThemePalettes.Light;
                    break;
            }

            // This runs before isOnDefaultMode is set, so any styling done here sees the flag as
            // false.
            layoutManager.HandleGeneralStyling();

            if (mode == FormMode.DEFAULT) isOnDefaultMode = true;

            #region events

            // When focus enters the read-only summary, it is passed forward to the next tab stop
            // in the same parent, including nested controls and wrapping around, so the summary
            // never keeps the caret.
            EmailSummaryContentControl.Enter += (s, e) =>
            {
                var richTextBox = (RichTextBox)s;
                richTextBox.Parent.SelectNextControl(richTextBox, true, true, true, true);
            };

            // Clearing the selection on every mouse press and move keeps the summary text from
            // being highlighted by dragging.
            EmailSummaryContentControl.MouseDown += (s, e) =>
            {
                var richTextBox = (RichTextBox)s;
                richTextBox.DeselectAll();
            };

            EmailSummaryContentControl.MouseMove += (s, e) =>
            {
                var richTextBox = (RichTextBox)s;
                richTextBox.DeselectAll();
            };

            // These handlers are attached to the inner NoTabTextBox, not to the bordered panel,
            // because the inner box is the control that receives focus, text and key events.
            ProjectNumberTextBox.TextBox.Enter += projectSearchHandler.ProjectNumberTextBox_OnEnter;
            ProjectNumberTextBox.TextBox.GotFocus += projectSearchHandler.ProjectNumberTextBox_GotFocus;
            ProjectNumberTextBox.TextBox.TextChanged += projectSearchHandler.ProjectNumberTextbox_InputChanged;
            ProjectNumberTextBox.TextBox.KeyDown += projectSearchHandler.ProjectNumberTextBox_OnKeyPress;
            ProjectSearchResultsContainer.MouseMove += projectSearchHandler.ProjectSearchResultsContainer_MouseMove;
            // The list is created with DrawMode.OwnerDrawFixed, so its rows appear only through
            // this DrawItem handler.
            ProjectSearchResultsContainer.DrawItem += projectSearchHandler.ProjectSearchResultsContainer_DrawItem;
            // Hover only highlights a result; a click picks it.
            ProjectSearchResultsContainer.Click += projectSearchHandler.ProjectSearchResultsContainer_OnSelection;
            ProjectSearchResultsContainer.VisibleChanged += projectSearchHandler.ProjectSearchResultsContainer_VisibleChanged;
            this.MouseClick += EmailArchiveForm_OnMouseClick;

            // Focus starts in the inner text box rather than the bordered panel, and its handlers
            // are already attached by this point.
            this.ActiveControl = ProjectNumberTextBox.TextBox;
            #endregion
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        /// <summary>
        /// Clicking empty form area closes the result list and clears ActiveControl. This takes
        /// focus off the project box, whose Leave handler then repaints its border.
        /// </summary>
        internal void EmailArchiveForm_OnMouseClick(object sender, EventArgs e)
        {
            ProjectSearchResultsContainer.Visible = false;
            isProjectNumberJustSelected = false;
            
            this.ActiveControl = null;
        }

        /// <summary>
        /// Clearing ActiveControl first makes the focused control lose focus and raise Leave before
        /// the archive-and-delete action runs; the copy and delete handlers below follow the same
        /// order.
        /// </summary>
        internal void ArchiveButton_Click(object sender, EventArgs e)
        {
            // Delegate email archiving action to EmailArchivingActions
            this.ActiveControl = null;
            emailArchivingActions.DoArchiveAndDeleteAction();
        }

        internal void CopyButton_Click(object sender, EventArgs e) 
        {
            // Delegate copying email action to EmailArchivingActions
            this.ActiveControl = null;
            emailArchivingActions.DoArchiveButKeepAction();
        }

        internal void DeleteButton_Click(object sender, EventArgs e)
        {
            // Delegate delete email action to EmailArchivingActions
            this.ActiveControl = null;
            emailArchivingActions.DoDeleteAction();
        }

        internal void SignOutLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Delegate sign out action to SessionManager
            sessionManager.HandleSignOut();
        }

        /// <summary>
        /// Rebuilds the chosen projects from the flow panel's children in their display order,
        /// taking each child's Tag. Children whose Tag is not a Project are skipped, and an empty
        /// panel gives an empty list. The foreach cast throws if any child is not a Panel.
        /// </summary>
        internal List<Project> GetProjectsFromListView()
        {
            var projectListFromView = new List<Project>();

            foreach (Panel panel in SelectedProjectsPanel.Controls)
            {
                if (panel.Tag is Project project)
                    projectListFromView.Add(project);
            }
            
            return projectListFromView;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the components container only when one exists, then lets the base form dispose
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. Most positions, sizes and texts come from the form's resource
        /// file through ApplyResources. The result list is owner-drawn with fixed 23-pixel rows,
        /// the summary box starts hidden and outside the tab order, CancelButton closes the dialog
        /// with DialogResult.Cancel, and scaling follows the display DPI.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailArchiveForm));
            this.CopyButton = new System.Windows.Forms.Button();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.ArchiveButton = new System.Windows.Forms.Button();
            this.Title = new System.Windows.Forms.Label();
            this.EmailSummaryLabel = new System.Windows.Forms.Label();
            this.EmailSummaryContent = new System.Windows.Forms.RichTextBox();
            this.ProjectNumberLabel = new System.Windows.Forms.Label();
            this.ArchiveIcon_Light = new System.Windows.Forms.PictureBox();
            this.DeleteIcon_Light = new System.Windows.Forms.PictureBox();
            this.CopyIcon_Light = new System.Windows.Forms.PictureBox();
            this.ArchiveIcon_Dark = new System.Windows.Forms.PictureBox();
            this.CopyIcon_Dark = new System.Windows.Forms.PictureBox();
            this.DeleteIcon_Dark = new System.Windows.Forms.PictureBox();
            this.ProjectSearchResultsContainer = new global::EmailArchive.CustomControls.ThemedListBoxWithBorder();
            this.ProjectNumberTextBox = new global::EmailArchive.CustomControls.BorderedTextBox();
            this.ArchiveActionButtonsPanel = new System.Windows.Forms.Panel();
            this.SelectedProjectsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.FooterBox = new System.Windows.Forms.Panel();
            this.CancelButton = new System.Windows.Forms.Button();
            this.FooterIcon_Light = new System.Windows.Forms.PictureBox();
            this.FooterIcon_Dark = new System.Windows.Forms.PictureBox();
            this.FooterHelpLabel = new System.Windows.Forms.Label();
            this.SignedInUserLabelWithLink = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.ArchiveIcon_Light)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteIcon_Light)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopyIcon_Light)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ArchiveIcon_Dark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopyIcon_Dark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteIcon_Dark)).BeginInit();
            this.ArchiveActionButtonsPanel.SuspendLayout();
            this.FooterBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FooterIcon_Light)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FooterIcon_Dark)).BeginInit();
            this.SuspendLayout();
            // 
            // CopyButton
            // 
            this.CopyButton.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.CopyButton, "CopyButton");
            this.CopyButton.FlatAppearance.BorderSize = 0;
            this.CopyButton.Name = "CopyButton";
            this.CopyButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.CopyButton.UseVisualStyleBackColor = false;
            this.CopyButton.Click += new System.EventHandler(this.CopyButton_Click);
            // 
            // DeleteButton
            // 
            this.DeleteButton.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.DeleteButton, "DeleteButton");
            this.DeleteButton.FlatAppearance.BorderSize = 0;
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.DeleteButton.UseVisualStyleBackColor = false;
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // ArchiveButton
            // 
            this.ArchiveButton.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.ArchiveButton, "ArchiveButton");
            this.ArchiveButton.FlatAppearance.BorderSize = 0;
            this.ArchiveButton.Name = "ArchiveButton";
            this.ArchiveButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ArchiveButton.UseVisualStyleBackColor = false;
            this.ArchiveButton.Click += new System.EventHandler(this.ArchiveButton_Click);
            // 
            // Title
            // 
            resources.ApplyResources(this.Title, "Title");
            this.Title.ForeColor = System.Drawing.Color.FromArgb(63, 81, 181);
            this.Title.Name = "Title";
            this.Title.Font = new System.Drawing.Font("Segoe UI", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            // 
            // EmailSummaryLabel
            // 
            this.EmailSummaryLabel.AutoSize = true;
            this.EmailSummaryLabel.Name = "EmailSummaryLabel";
            this.EmailSummaryLabel.Text = "Selected email:";
            this.EmailSummaryLabel.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.EmailSummaryLabel.Location = new System.Drawing.Point(38, 102);
            // 
            // EmailSummaryContent
            // 
            this.EmailSummaryContent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.EmailSummaryContent.Cursor = System.Windows.Forms.Cursors.Default;
            this.EmailSummaryContent.ReadOnly = true;
            this.EmailSummaryContent.TabStop = false;
            this.EmailSummaryContent.Margin = new System.Windows.Forms.Padding(0);
            this.EmailSummaryContent.Padding = new System.Windows.Forms.Padding(0);
            this.EmailSummaryContent.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.EmailSummaryContent.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
            this.EmailSummaryContent.Location = new System.Drawing.Point(135, 87);
            this.EmailSummaryContent.Name = "EmailSummaryContent";
            this.EmailSummaryContent.Size = new System.Drawing.Size(466, 20);
            this.EmailSummaryContent.Text = "";
            this.EmailSummaryContent.Visible = false;
            // 
            // ProjectNumberLabel
            // 
            resources.ApplyResources(this.ProjectNumberLabel, "ProjectNumberLabel");
            this.ProjectNumberLabel.Name = "ProjectNumberLabel";
            this.ProjectNumberLabel.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            // 
            // ArchiveIcon_Light
            // 
            this.ArchiveIcon_Light.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ArchiveIcon_Light, "ArchiveIcon_Light");
            this.ArchiveIcon_Light.Name = "ArchiveIcon_Light";
            this.ArchiveIcon_Light.TabStop = false;
            // 
            // DeleteIcon_Light
            // 
            this.DeleteIcon_Light.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.DeleteIcon_Light, "DeleteIcon_Light");
            this.DeleteIcon_Light.Name = "DeleteIcon_Light";
            this.DeleteIcon_Light.TabStop = false;
            // 
            // CopyIcon_Light
            // 
            this.CopyIcon_Light.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.CopyIcon_Light, "CopyIcon_Light");
            this.CopyIcon_Light.Name = "CopyIcon_Light";
            this.CopyIcon_Light.TabStop = false;
            // 
            // ArchiveIcon_Dark
            // 
            this.ArchiveIcon_Dark.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ArchiveIcon_Dark, "ArchiveIcon_Dark");
            this.ArchiveIcon_Dark.Name = "ArchiveIcon_Dark";
            this.ArchiveIcon_Dark.TabStop = false;
            // 
            // CopyIcon_Dark
            // 
            this.CopyIcon_Dark.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.CopyIcon_Dark, "CopyIcon_Dark");
            this.CopyIcon_Dark.Name = "CopyIcon_Dark";
            this.CopyIcon_Dark.TabStop = false;
            // 
            // DeleteIcon_Dark
            // 
            this.DeleteIcon_Dark.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.DeleteIcon_Dark, "DeleteIcon_Dark");
            this.DeleteIcon_Dark.Name = "DeleteIcon_Dark";
            this.DeleteIcon_Dark.TabStop = false;
            // 
            // ProjectSearchResultsContainer
            // 
            this.ProjectSearchResultsContainer.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ProjectSearchResultsContainer.ItemHeight = 23;
            resources.ApplyResources(this.ProjectSearchResultsContainer, "ProjectSearchResultsContainer");
            this.ProjectSearchResultsContainer.Name = "ProjectSearchResultsContainer";
            this.ProjectSearchResultsContainer.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
            this.ProjectSearchResultsContainer.SelectedIndex = -1;
            this.ProjectSearchResultsContainer.SelectionMode = System.Windows.Forms.SelectionMode.One;
            // 
            // ProjectNumberTextBox
            // 
            this.ProjectNumberTextBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(this.ProjectNumberTextBox, "ProjectNumberTextBox");
            this.ProjectNumberTextBox.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ProjectNumberTextBox.FocusedAlways = false;
            this.ProjectNumberTextBox.Name = "ProjectNumberTextBox";
            // 
            // ArchiveActionButtonsPanel
            // 
            resources.ApplyResources(this.ArchiveActionButtonsPanel, "ArchiveActionButtonsPanel");
            this.ArchiveActionButtonsPanel.Controls.Add(this.ArchiveButton);
            this.ArchiveActionButtonsPanel.Controls.Add(this.ArchiveIcon_Light);
            this.ArchiveActionButtonsPanel.Controls.Add(this.ArchiveIcon_Dark);
            this.ArchiveActionButtonsPanel.Controls.Add(this.CopyButton);
            this.ArchiveActionButtonsPanel.Controls.Add(this.CopyIcon_Light);
            this.ArchiveActionButtonsPanel.Controls.Add(this.CopyIcon_Dark);
            this.ArchiveActionButtonsPanel.Controls.Add(this.DeleteButton);
            this.ArchiveActionButtonsPanel.Controls.Add(this.DeleteIcon_Light);
            this.ArchiveActionButtonsPanel.Controls.Add(this.DeleteIcon_Dark);
            this.ArchiveActionButtonsPanel.Name = "ArchiveActionButtonsPanel";
            // 
            // SelectedProjectsPanel
            // 
            resources.ApplyResources(this.SelectedProjectsPanel, "SelectedProjectsPanel");
            this.SelectedProjectsPanel.Name = "SelectedProjectsPanel";
            // 
            // FooterBox
            // 
            this.FooterBox.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.FooterBox.Controls.Add(this.CancelButton);
            this.FooterBox.Controls.Add(this.FooterIcon_Light);
            this.FooterBox.Controls.Add(this.FooterIcon_Dark);
            this.FooterBox.Controls.Add(this.FooterHelpLabel);
            this.FooterBox.Controls.Add(this.SignedInUserLabelWithLink);
            resources.ApplyResources(this.FooterBox, "FooterBox");
            this.FooterBox.Name = "FooterBox";
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.CancelButton.UseVisualStyleBackColor = true;
            // 
            // FooterIcon_Light
            // 
            resources.ApplyResources(this.FooterIcon_Light, "FooterIcon_Light");
            this.FooterIcon_Light.BackColor = System.Drawing.Color.Transparent;
            this.FooterIcon_Light.Image = global::EmailArchive.Properties.Resources.Light___Footer___Light_Bulb;
            this.FooterIcon_Light.Name = "FooterIcon_Light";
            this.FooterIcon_Light.TabStop = false;
            // 
            // FooterIcon_Dark
            // 
            resources.ApplyResources(this.FooterIcon_Dark, "FooterIcon_Dark");
            this.FooterIcon_Dark.BackColor = System.Drawing.Color.Transparent;
            this.FooterIcon_Dark.Image = global::EmailArchive.Properties.Resources.Dark___Footer___Light_Bulb;
            this.FooterIcon_Dark.Name = "FooterIcon_Dark";
            this.FooterIcon_Dark.TabStop = false;
            // 
            // FooterHelpLabel
            // 
            resources.ApplyResources(this.FooterHelpLabel, "FooterHelpLabel");
            this.FooterHelpLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FooterHelpLabel.Name = "FooterHelpLabel";
            // 
            // SignedInUserLabelWithLink
            // 
            resources.ApplyResources(this.SignedInUserLabelWithLink, "SignedInUserLabelWithLink");
            this.SignedInUserLabelWithLink.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SignedInUserLabelWithLink.Name = "SignedInUserLabelWithLink";
            this.SignedInUserLabelWithLink.TabStop = true;
            this.SignedInUserLabelWithLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SignOutLink_LinkClicked);
            // 
            // EmailArchiveForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.Title);
            this.Controls.Add(this.EmailSummaryLabel);
            this.Controls.Add(this.EmailSummaryContent);
            this.Controls.Add(this.ProjectNumberTextBox);
            this.Controls.Add(this.ProjectSearchResultsContainer);
            this.Controls.Add(this.SelectedProjectsPanel);
            this.Controls.Add(this.ArchiveActionButtonsPanel);
            this.Controls.Add(this.FooterBox);
            this.Controls.Add(this.ProjectNumberLabel);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailArchiveForm";
            this.ShowIcon = false;
            this.Text = global::EmailArchive.Properties.Settings.Default.ApplicationName;
            ((System.ComponentModel.ISupportInitialize)(this.ArchiveIcon_Light)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteIcon_Light)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopyIcon_Light)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ArchiveIcon_Dark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopyIcon_Dark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteIcon_Dark)).EndInit();
            this.ArchiveActionButtonsPanel.ResumeLayout(false);
            this.FooterBox.ResumeLayout(false);
            this.FooterBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FooterIcon_Light)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FooterIcon_Dark)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// These are the designer-created controls; code outside the class reaches them only
        /// through the internal accessor properties near the top of the class.
        /// </summary>
        private System.Windows.Forms.Label Title;
        private System.Windows.Forms.Label EmailSummaryLabel;
        private System.Windows.Forms.RichTextBox EmailSummaryContent;
        private System.Windows.Forms.Label ProjectNumberLabel;
        private System.Windows.Forms.PictureBox ArchiveIcon_Light;
        private System.Windows.Forms.PictureBox CopyIcon_Light;
        private System.Windows.Forms.PictureBox DeleteIcon_Light;
        private System.Windows.Forms.Button ArchiveButton;
        private System.Windows.Forms.Button CopyButton;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.Panel FooterBox;
        private System.Windows.Forms.Label FooterHelpLabel;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.PictureBox FooterIcon_Light;
        private global::EmailArchive.CustomControls.BorderedTextBox ProjectNumberTextBox;
        private System.Windows.Forms.PictureBox CopyIcon_Dark;
        private System.Windows.Forms.PictureBox DeleteIcon_Dark;
        private System.Windows.Forms.PictureBox FooterIcon_Dark;
        private System.Windows.Forms.PictureBox ArchiveIcon_Dark;
        private System.Windows.Forms.FlowLayoutPanel SelectedProjectsPanel;
        private System.Windows.Forms.LinkLabel SignedInUserLabelWithLink;
        private global::EmailArchive.CustomControls.ThemedListBoxWithBorder ProjectSearchResultsContainer;
        private System.Windows.Forms.Panel ArchiveActionButtonsPanel;
    }
}
