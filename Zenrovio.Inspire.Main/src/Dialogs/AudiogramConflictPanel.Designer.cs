using Zenrovio.Inspire.Framework.GlobalResources;
using System.Drawing;

namespace Zenrovio.Inspire.Main.Dialogs
{
    using System;
    using System.Windows.Forms;

    partial class AudiogramConflictPanel
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblSideCaption = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblUserMessage = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AudiogramFrequency = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblLEGEND = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_FORMULA = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_FORMULA = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEADER = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEADER = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_125 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_250 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_750 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_1000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_1500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_2000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_3000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_4000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_6000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_HEAD_8000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_125 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_250 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_125 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_250 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_750 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_750 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_3000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_2000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_3000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_2000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_1500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_1000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_1500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_1000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_8000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_8000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_6000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_UCL_4000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_6000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_AC_4000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_8000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_8000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_6000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_4000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_6000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_4000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_3000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_2000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_3000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_2000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_1500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_1000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_1500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_1000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_750 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_750 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_250 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL_125 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_250 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC_125 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_8000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_6000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_4000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_3000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_2000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_1500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_1000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_750 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_250 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_HEAD_125 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_UCL = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AC = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_AudiogramFrequency = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.pictEarIcon = new System.Windows.Forms.PictureBox();
            this.lblHA_BCL_8000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_6000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_4000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_3000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_2000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_1500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_1000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_750 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_250 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL_125 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblHA_BCL = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_8000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_6000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_4000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_3000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_2000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_1500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_1000 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_750 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_500 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_250 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.lblFT_BCL_125 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            var controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            controlTheme1.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.AudiogramLayoutText);
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            ((System.ComponentModel.ISupportInitialize) (this.pictEarIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSideCaption
            // 
            this.lblSideCaption.BackColor = System.Drawing.Color.Transparent;
            this.lblSideCaption.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblSideCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblSideCaption.HighlightBackColor = System.Drawing.Color.White;
            this.lblSideCaption.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblSideCaption.HighlightText = false;
            this.lblSideCaption.Location = new System.Drawing.Point(35, 11);
            this.lblSideCaption.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSideCaption.Name = "lblSideCaption";
            this.lblSideCaption.Size = new System.Drawing.Size(116, 19);
            this.lblSideCaption.TabIndex = 31;
            this.lblSideCaption.Text = "Side:";
            this.lblSideCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.controlThemeProvider.SetTheme(this.lblSideCaption, controlTheme1);
            // 
            // lblUserMessage
            // 
            this.lblUserMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblUserMessage.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblUserMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblUserMessage.HighlightBackColor = System.Drawing.Color.White;
            this.lblUserMessage.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblUserMessage.HighlightText = false;
            this.lblUserMessage.Location = new System.Drawing.Point(172, 7);
            this.lblUserMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUserMessage.Name = "lblUserMessage";
            this.lblUserMessage.Size = new System.Drawing.Size(482, 32);
            this.lblUserMessage.TabIndex = 28;
            this.lblUserMessage.Text = "Which Audiogram should be used in the current session?";
            this.lblUserMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.controlThemeProvider.SetTheme(this.lblUserMessage, controlTheme1);
            // 
            // lblHA_AudiogramFrequency
            // 
            this.lblHA_AudiogramFrequency.BackColor = System.Drawing.Color.Transparent;
            this.lblHA_AudiogramFrequency.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AudiogramFrequency.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AudiogramFrequency.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AudiogramFrequency.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AudiogramFrequency.HighlightText = false;
            this.lblHA_AudiogramFrequency.Location = new System.Drawing.Point(12, 39);
            this.lblHA_AudiogramFrequency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AudiogramFrequency.Name = "lblHA_AudiogramFrequency";
            this.lblHA_AudiogramFrequency.Size = new System.Drawing.Size(160, 41);
            this.lblHA_AudiogramFrequency.TabIndex = 32;
            this.lblHA_AudiogramFrequency.Text = "Audiogram Freq. (HZ)";
            this.lblHA_AudiogramFrequency.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.controlThemeProvider.SetTheme(this.lblHA_AudiogramFrequency, controlTheme1);
            // 
            // lblHA_AC
            // 
            this.lblHA_AC.BackColor = System.Drawing.Color.Transparent;
            this.lblHA_AC.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC.HighlightText = false;
            this.lblHA_AC.Location = new System.Drawing.Point(74, 83);
            this.lblHA_AC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC.Name = "lblHA_AC";
            this.lblHA_AC.Size = new System.Drawing.Size(98, 19);
            this.lblHA_AC.TabIndex = 33;
            this.lblHA_AC.Text = "* AC (dB)";
            this.lblHA_AC.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.controlThemeProvider.SetTheme(this.lblHA_AudiogramFrequency, controlTheme1);
            // 
            // lblHA_UCL
            // 
            this.lblHA_UCL.BackColor = System.Drawing.Color.Transparent;
            this.lblHA_UCL.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL.HighlightText = false;
            this.lblHA_UCL.Location = new System.Drawing.Point(74, 104);
            this.lblHA_UCL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL.Name = "lblHA_UCL";
            this.lblHA_UCL.Size = new System.Drawing.Size(98, 19);
            this.lblHA_UCL.TabIndex = 34;
            this.lblHA_UCL.Text = "* UCL (dB)";
            this.lblHA_UCL.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLEGEND
            // 
            this.lblLEGEND.BackColor = System.Drawing.Color.Transparent;
            this.lblLEGEND.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblLEGEND.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblLEGEND.HighlightBackColor = System.Drawing.Color.White;
            this.lblLEGEND.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblLEGEND.HighlightText = false;
            this.lblLEGEND.Location = new System.Drawing.Point(65, 276);
            this.lblLEGEND.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLEGEND.Name = "lblLEGEND";
            this.lblLEGEND.Size = new System.Drawing.Size(107, 19);
            this.lblLEGEND.TabIndex = 38;
            this.lblLEGEND.Text = "* Insitu";
            this.lblLEGEND.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblHA_HEAD_FORMULA
            // 
            this.lblHA_HEAD_FORMULA.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_FORMULA.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_FORMULA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_FORMULA.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_FORMULA.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_FORMULA.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_FORMULA.HighlightText = false;
            this.lblHA_HEAD_FORMULA.Location = new System.Drawing.Point(890, 61);
            this.lblHA_HEAD_FORMULA.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_FORMULA.Name = "lblHA_HEAD_FORMULA";
            this.lblHA_HEAD_FORMULA.Size = new System.Drawing.Size(100, 19);
            this.lblHA_HEAD_FORMULA.TabIndex = 41;
            this.lblHA_HEAD_FORMULA.Text = "Formula";
            this.lblHA_HEAD_FORMULA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_FORMULA
            // 
            this.lblHA_FORMULA.BackColor = System.Drawing.Color.White;
            this.lblHA_FORMULA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_FORMULA.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_FORMULA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_FORMULA.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_FORMULA.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_FORMULA.HighlightText = false;
            this.lblHA_FORMULA.Location = new System.Drawing.Point(890, 83);
            this.lblHA_FORMULA.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_FORMULA.Name = "lblHA_FORMULA";
            this.lblHA_FORMULA.Size = new System.Drawing.Size(100, 19);
            this.lblHA_FORMULA.TabIndex = 42;
            this.lblHA_FORMULA.Text = "NAL - R";
            this.lblHA_FORMULA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEADER
            // 
            this.lblHA_HEADER.BackColor = System.Drawing.Color.Transparent;
            this.lblHA_HEADER.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEADER.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEADER.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEADER.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEADER.HighlightText = false;
            this.lblHA_HEADER.Location = new System.Drawing.Point(175, 39);
            this.lblHA_HEADER.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEADER.Name = "lblHA_HEADER";
            this.lblHA_HEADER.Size = new System.Drawing.Size(711, 19);
            this.lblHA_HEADER.TabIndex = 45;
            this.lblHA_HEADER.Text = "HEARING AID";
            this.lblHA_HEADER.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEADER
            // 
            this.lblFT_HEADER.BackColor = System.Drawing.Color.Transparent;
            this.lblFT_HEADER.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEADER.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEADER.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEADER.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEADER.HighlightText = false;
            this.lblFT_HEADER.Location = new System.Drawing.Point(175, 152);
            this.lblFT_HEADER.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEADER.Name = "lblFT_HEADER";
            this.lblFT_HEADER.Size = new System.Drawing.Size(711, 19);
            this.lblFT_HEADER.TabIndex = 46;
            this.lblFT_HEADER.Text = "OFFICE SYSTEM";
            this.lblFT_HEADER.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_125
            // 
            this.lblHA_HEAD_125.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_125.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_125.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_125.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_125.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_125.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_125.HighlightText = false;
            this.lblHA_HEAD_125.Location = new System.Drawing.Point(175, 61);
            this.lblHA_HEAD_125.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_125.Name = "lblHA_HEAD_125";
            this.lblHA_HEAD_125.Size = new System.Drawing.Size(69, 19);
            this.lblHA_HEAD_125.TabIndex = 47;
            this.lblHA_HEAD_125.Text = "125";
            this.lblHA_HEAD_125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_250
            // 
            this.lblHA_HEAD_250.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_250.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_250.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_250.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_250.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_250.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_250.HighlightText = false;
            this.lblHA_HEAD_250.Location = new System.Drawing.Point(240, 61);
            this.lblHA_HEAD_250.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_250.Name = "lblHA_HEAD_250";
            this.lblHA_HEAD_250.Size = new System.Drawing.Size(63, 19);
            this.lblHA_HEAD_250.TabIndex = 48;
            this.lblHA_HEAD_250.Text = "250";
            this.lblHA_HEAD_250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_500
            // 
            this.lblHA_HEAD_500.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_500.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_500.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_500.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_500.HighlightText = false;
            this.lblHA_HEAD_500.Location = new System.Drawing.Point(301, 61);
            this.lblHA_HEAD_500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_500.Name = "lblHA_HEAD_500";
            this.lblHA_HEAD_500.Size = new System.Drawing.Size(70, 19);
            this.lblHA_HEAD_500.TabIndex = 49;
            this.lblHA_HEAD_500.Text = "500";
            this.lblHA_HEAD_500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_750
            // 
            this.lblHA_HEAD_750.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_750.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_750.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_750.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_750.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_750.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_750.HighlightText = false;
            this.lblHA_HEAD_750.Location = new System.Drawing.Point(369, 61);
            this.lblHA_HEAD_750.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_750.Name = "lblHA_HEAD_750";
            this.lblHA_HEAD_750.Size = new System.Drawing.Size(62, 19);
            this.lblHA_HEAD_750.TabIndex = 50;
            this.lblHA_HEAD_750.Text = "750";
            this.lblHA_HEAD_750.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_1000
            // 
            this.lblHA_HEAD_1000.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_1000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_1000.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_1000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_1000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_1000.HighlightText = false;
            this.lblHA_HEAD_1000.Location = new System.Drawing.Point(430, 61);
            this.lblHA_HEAD_1000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_1000.Name = "lblHA_HEAD_1000";
            this.lblHA_HEAD_1000.Size = new System.Drawing.Size(71, 19);
            this.lblHA_HEAD_1000.TabIndex = 51;
            this.lblHA_HEAD_1000.Text = "1000";
            this.lblHA_HEAD_1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_1500
            // 
            this.lblHA_HEAD_1500.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_1500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_1500.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_1500.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_1500.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_1500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_1500.HighlightText = false;
            this.lblHA_HEAD_1500.Location = new System.Drawing.Point(498, 61);
            this.lblHA_HEAD_1500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_1500.Name = "lblHA_HEAD_1500";
            this.lblHA_HEAD_1500.Size = new System.Drawing.Size(64, 19);
            this.lblHA_HEAD_1500.TabIndex = 52;
            this.lblHA_HEAD_1500.Text = "1500";
            this.lblHA_HEAD_1500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_2000
            // 
            this.lblHA_HEAD_2000.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_2000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_2000.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_2000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_2000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_2000.HighlightText = false;
            this.lblHA_HEAD_2000.Location = new System.Drawing.Point(561, 61);
            this.lblHA_HEAD_2000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_2000.Name = "lblHA_HEAD_2000";
            this.lblHA_HEAD_2000.Size = new System.Drawing.Size(68, 19);
            this.lblHA_HEAD_2000.TabIndex = 53;
            this.lblHA_HEAD_2000.Text = "2000";
            this.lblHA_HEAD_2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_3000
            // 
            this.lblHA_HEAD_3000.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_3000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_3000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_3000.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_3000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_3000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_3000.HighlightText = false;
            this.lblHA_HEAD_3000.Location = new System.Drawing.Point(629, 61);
            this.lblHA_HEAD_3000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_3000.Name = "lblHA_HEAD_3000";
            this.lblHA_HEAD_3000.Size = new System.Drawing.Size(68, 19);
            this.lblHA_HEAD_3000.TabIndex = 54;
            this.lblHA_HEAD_3000.Text = "3000";
            this.lblHA_HEAD_3000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_4000
            // 
            this.lblHA_HEAD_4000.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_4000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_4000.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_4000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_4000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_4000.HighlightText = false;
            this.lblHA_HEAD_4000.Location = new System.Drawing.Point(691, 61);
            this.lblHA_HEAD_4000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_4000.Name = "lblHA_HEAD_4000";
            this.lblHA_HEAD_4000.Size = new System.Drawing.Size(69, 19);
            this.lblHA_HEAD_4000.TabIndex = 55;
            this.lblHA_HEAD_4000.Text = "4000";
            this.lblHA_HEAD_4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_6000
            // 
            this.lblHA_HEAD_6000.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_6000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_6000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_6000.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_6000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_6000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_6000.HighlightText = false;
            this.lblHA_HEAD_6000.Location = new System.Drawing.Point(754, 61);
            this.lblHA_HEAD_6000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_6000.Name = "lblHA_HEAD_6000";
            this.lblHA_HEAD_6000.Size = new System.Drawing.Size(73, 19);
            this.lblHA_HEAD_6000.TabIndex = 56;
            this.lblHA_HEAD_6000.Text = "6000";
            this.lblHA_HEAD_6000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_HEAD_8000
            // 
            this.lblHA_HEAD_8000.BackColor = System.Drawing.Color.Red;
            this.lblHA_HEAD_8000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_HEAD_8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_HEAD_8000.ForeColor = System.Drawing.Color.White;
            this.lblHA_HEAD_8000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_HEAD_8000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_HEAD_8000.HighlightText = false;
            this.lblHA_HEAD_8000.Location = new System.Drawing.Point(824, 61);
            this.lblHA_HEAD_8000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_HEAD_8000.Name = "lblHA_HEAD_8000";
            this.lblHA_HEAD_8000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_HEAD_8000.TabIndex = 57;
            this.lblHA_HEAD_8000.Text = "8000";
            this.lblHA_HEAD_8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_125
            // 
            this.lblHA_AC_125.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_125.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_125.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_125.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_125.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_125.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_125.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_125.HighlightText = false;
            this.lblHA_AC_125.Location = new System.Drawing.Point(175, 83);
            this.lblHA_AC_125.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_125.Name = "lblHA_AC_125";
            this.lblHA_AC_125.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_125.TabIndex = 58;
            this.lblHA_AC_125.Text = "NR (125)";
            this.lblHA_AC_125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_250
            // 
            this.lblHA_AC_250.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_250.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_250.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_250.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_250.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_250.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_250.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_250.HighlightText = false;
            this.lblHA_AC_250.Location = new System.Drawing.Point(241, 83);
            this.lblHA_AC_250.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_250.Name = "lblHA_AC_250";
            this.lblHA_AC_250.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_250.TabIndex = 59;
            this.lblHA_AC_250.Text = "NR (125)";
            this.lblHA_AC_250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_125
            // 
            this.lblHA_UCL_125.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_125.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_125.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_125.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_125.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_125.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_125.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_125.HighlightText = false;
            this.lblHA_UCL_125.Location = new System.Drawing.Point(175, 104);
            this.lblHA_UCL_125.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_125.Name = "lblHA_UCL_125";
            this.lblHA_UCL_125.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_125.TabIndex = 60;
            this.lblHA_UCL_125.Text = "NR (125)";
            this.lblHA_UCL_125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_250
            // 
            this.lblHA_UCL_250.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_250.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_250.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_250.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_250.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_250.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_250.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_250.HighlightText = false;
            this.lblHA_UCL_250.Location = new System.Drawing.Point(240, 104);
            this.lblHA_UCL_250.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_250.Name = "lblHA_UCL_250";
            this.lblHA_UCL_250.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_250.TabIndex = 61;
            this.lblHA_UCL_250.Text = "NR (125)";
            this.lblHA_UCL_250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_750
            // 
            this.lblHA_UCL_750.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_750.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_750.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_750.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_750.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_750.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_750.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_750.HighlightText = false;
            this.lblHA_UCL_750.Location = new System.Drawing.Point(370, 104);
            this.lblHA_UCL_750.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_750.Name = "lblHA_UCL_750";
            this.lblHA_UCL_750.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_750.TabIndex = 65;
            this.lblHA_UCL_750.Text = "NR (125)";
            this.lblHA_UCL_750.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_500
            // 
            this.lblHA_UCL_500.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_500.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_500.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_500.HighlightText = false;
            this.lblHA_UCL_500.Location = new System.Drawing.Point(305, 104);
            this.lblHA_UCL_500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_500.Name = "lblHA_UCL_500";
            this.lblHA_UCL_500.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_500.TabIndex = 64;
            this.lblHA_UCL_500.Text = "NR (125)";
            this.lblHA_UCL_500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_750
            // 
            this.lblHA_AC_750.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_750.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_750.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_750.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_750.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_750.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_750.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_750.HighlightText = false;
            this.lblHA_AC_750.Location = new System.Drawing.Point(370, 83);
            this.lblHA_AC_750.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_750.Name = "lblHA_AC_750";
            this.lblHA_AC_750.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_750.TabIndex = 63;
            this.lblHA_AC_750.Text = "NR (125)";
            this.lblHA_AC_750.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_500
            // 
            this.lblHA_AC_500.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_500.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_500.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_500.HighlightText = false;
            this.lblHA_AC_500.Location = new System.Drawing.Point(305, 83);
            this.lblHA_AC_500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_500.Name = "lblHA_AC_500";
            this.lblHA_AC_500.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_500.TabIndex = 62;
            this.lblHA_AC_500.Text = "NR (125)";
            this.lblHA_AC_500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_3000
            // 
            this.lblHA_UCL_3000.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_3000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_3000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_3000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_3000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_3000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_3000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_3000.HighlightText = false;
            this.lblHA_UCL_3000.Location = new System.Drawing.Point(629, 104);
            this.lblHA_UCL_3000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_3000.Name = "lblHA_UCL_3000";
            this.lblHA_UCL_3000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_3000.TabIndex = 73;
            this.lblHA_UCL_3000.Text = "NR (125)";
            this.lblHA_UCL_3000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_2000
            // 
            this.lblHA_UCL_2000.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_2000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_2000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_2000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_2000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_2000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_2000.HighlightText = false;
            this.lblHA_UCL_2000.Location = new System.Drawing.Point(564, 104);
            this.lblHA_UCL_2000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_2000.Name = "lblHA_UCL_2000";
            this.lblHA_UCL_2000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_2000.TabIndex = 72;
            this.lblHA_UCL_2000.Text = "NR (125)";
            this.lblHA_UCL_2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_3000
            // 
            this.lblHA_AC_3000.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_3000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_3000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_3000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_3000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_3000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_3000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_3000.HighlightText = false;
            this.lblHA_AC_3000.Location = new System.Drawing.Point(629, 83);
            this.lblHA_AC_3000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_3000.Name = "lblHA_AC_3000";
            this.lblHA_AC_3000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_3000.TabIndex = 71;
            this.lblHA_AC_3000.Text = "NR (125)";
            this.lblHA_AC_3000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_2000
            // 
            this.lblHA_AC_2000.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_2000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_2000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_2000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_2000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_2000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_2000.HighlightText = false;
            this.lblHA_AC_2000.Location = new System.Drawing.Point(564, 83);
            this.lblHA_AC_2000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_2000.Name = "lblHA_AC_2000";
            this.lblHA_AC_2000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_2000.TabIndex = 70;
            this.lblHA_AC_2000.Text = "NR (125)";
            this.lblHA_AC_2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_1500
            // 
            this.lblHA_UCL_1500.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_1500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_1500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_1500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_1500.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_1500.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_1500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_1500.HighlightText = false;
            this.lblHA_UCL_1500.Location = new System.Drawing.Point(499, 104);
            this.lblHA_UCL_1500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_1500.Name = "lblHA_UCL_1500";
            this.lblHA_UCL_1500.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_1500.TabIndex = 69;
            this.lblHA_UCL_1500.Text = "NR (125)";
            this.lblHA_UCL_1500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_1000
            // 
            this.lblHA_UCL_1000.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_1000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_1000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_1000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_1000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_1000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_1000.HighlightText = false;
            this.lblHA_UCL_1000.Location = new System.Drawing.Point(434, 104);
            this.lblHA_UCL_1000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_1000.Name = "lblHA_UCL_1000";
            this.lblHA_UCL_1000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_1000.TabIndex = 68;
            this.lblHA_UCL_1000.Text = "NR (125)";
            this.lblHA_UCL_1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_1500
            // 
            this.lblHA_AC_1500.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_1500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_1500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_1500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_1500.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_1500.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_1500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_1500.HighlightText = false;
            this.lblHA_AC_1500.Location = new System.Drawing.Point(499, 83);
            this.lblHA_AC_1500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_1500.Name = "lblHA_AC_1500";
            this.lblHA_AC_1500.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_1500.TabIndex = 67;
            this.lblHA_AC_1500.Text = "NR (125)";
            this.lblHA_AC_1500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_1000
            // 
            this.lblHA_AC_1000.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_1000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_1000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_1000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_1000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_1000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_1000.HighlightText = false;
            this.lblHA_AC_1000.Location = new System.Drawing.Point(434, 83);
            this.lblHA_AC_1000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_1000.Name = "lblHA_AC_1000";
            this.lblHA_AC_1000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_1000.TabIndex = 66;
            this.lblHA_AC_1000.Text = "NR (125)";
            this.lblHA_AC_1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_8000
            // 
            this.lblHA_UCL_8000.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_8000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_8000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_8000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_8000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_8000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_8000.HighlightText = false;
            this.lblHA_UCL_8000.Location = new System.Drawing.Point(824, 104);
            this.lblHA_UCL_8000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_8000.Name = "lblHA_UCL_8000";
            this.lblHA_UCL_8000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_8000.TabIndex = 80;
            this.lblHA_UCL_8000.Text = "NR (125)";
            this.lblHA_UCL_8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_8000
            // 
            this.lblHA_AC_8000.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_8000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_8000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_8000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_8000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_8000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_8000.HighlightText = false;
            this.lblHA_AC_8000.Location = new System.Drawing.Point(824, 83);
            this.lblHA_AC_8000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_8000.Name = "lblHA_AC_8000";
            this.lblHA_AC_8000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_8000.TabIndex = 78;
            this.lblHA_AC_8000.Text = "NR (125)";
            this.lblHA_AC_8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_6000
            // 
            this.lblHA_UCL_6000.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_6000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_6000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_6000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_6000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_6000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_6000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_6000.HighlightText = false;
            this.lblHA_UCL_6000.Location = new System.Drawing.Point(759, 104);
            this.lblHA_UCL_6000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_6000.Name = "lblHA_UCL_6000";
            this.lblHA_UCL_6000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_6000.TabIndex = 77;
            this.lblHA_UCL_6000.Text = "NR (125)";
            this.lblHA_UCL_6000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_UCL_4000
            // 
            this.lblHA_UCL_4000.BackColor = System.Drawing.Color.White;
            this.lblHA_UCL_4000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_UCL_4000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_UCL_4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_UCL_4000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_UCL_4000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_UCL_4000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_UCL_4000.HighlightText = false;
            this.lblHA_UCL_4000.Location = new System.Drawing.Point(694, 104);
            this.lblHA_UCL_4000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_UCL_4000.Name = "lblHA_UCL_4000";
            this.lblHA_UCL_4000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_UCL_4000.TabIndex = 76;
            this.lblHA_UCL_4000.Text = "NR (125)";
            this.lblHA_UCL_4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_6000
            // 
            this.lblHA_AC_6000.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_6000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_6000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_6000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_6000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_6000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_6000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_6000.HighlightText = false;
            this.lblHA_AC_6000.Location = new System.Drawing.Point(759, 83);
            this.lblHA_AC_6000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_6000.Name = "lblHA_AC_6000";
            this.lblHA_AC_6000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_6000.TabIndex = 75;
            this.lblHA_AC_6000.Text = "NR (125)";
            this.lblHA_AC_6000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_AC_4000
            // 
            this.lblHA_AC_4000.BackColor = System.Drawing.Color.White;
            this.lblHA_AC_4000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_AC_4000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_AC_4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_AC_4000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_AC_4000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_AC_4000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_AC_4000.HighlightText = false;
            this.lblHA_AC_4000.Location = new System.Drawing.Point(694, 83);
            this.lblHA_AC_4000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_AC_4000.Name = "lblHA_AC_4000";
            this.lblHA_AC_4000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_AC_4000.TabIndex = 74;
            this.lblHA_AC_4000.Text = "NR (125)";
            this.lblHA_AC_4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_8000
            // 
            this.lblFT_UCL_8000.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_8000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_8000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_8000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_8000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_8000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_8000.HighlightText = false;
            this.lblFT_UCL_8000.Location = new System.Drawing.Point(824, 218);
            this.lblFT_UCL_8000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_8000.Name = "lblFT_UCL_8000";
            this.lblFT_UCL_8000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_8000.TabIndex = 118;
            this.lblFT_UCL_8000.Text = "NR (125)";
            this.lblFT_UCL_8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_8000
            // 
            this.lblFT_AC_8000.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_8000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_8000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_8000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_8000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_8000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_8000.HighlightText = false;
            this.lblFT_AC_8000.Location = new System.Drawing.Point(824, 197);
            this.lblFT_AC_8000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_8000.Name = "lblFT_AC_8000";
            this.lblFT_AC_8000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_8000.TabIndex = 117;
            this.lblFT_AC_8000.Text = "NR (125)";
            this.lblFT_AC_8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_6000
            // 
            this.lblFT_UCL_6000.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_6000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_6000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_6000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_6000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_6000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_6000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_6000.HighlightText = false;
            this.lblFT_UCL_6000.Location = new System.Drawing.Point(759, 218);
            this.lblFT_UCL_6000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_6000.Name = "lblFT_UCL_6000";
            this.lblFT_UCL_6000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_6000.TabIndex = 116;
            this.lblFT_UCL_6000.Text = "NR (125)";
            this.lblFT_UCL_6000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_4000
            // 
            this.lblFT_UCL_4000.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_4000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_4000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_4000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_4000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_4000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_4000.HighlightText = false;
            this.lblFT_UCL_4000.Location = new System.Drawing.Point(694, 218);
            this.lblFT_UCL_4000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_4000.Name = "lblFT_UCL_4000";
            this.lblFT_UCL_4000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_4000.TabIndex = 115;
            this.lblFT_UCL_4000.Text = "NR (125)";
            this.lblFT_UCL_4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_6000
            // 
            this.lblFT_AC_6000.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_6000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_6000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_6000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_6000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_6000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_6000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_6000.HighlightText = false;
            this.lblFT_AC_6000.Location = new System.Drawing.Point(759, 197);
            this.lblFT_AC_6000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_6000.Name = "lblFT_AC_6000";
            this.lblFT_AC_6000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_6000.TabIndex = 114;
            this.lblFT_AC_6000.Text = "NR (125)";
            this.lblFT_AC_6000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_4000
            // 
            this.lblFT_AC_4000.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_4000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_4000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_4000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_4000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_4000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_4000.HighlightText = false;
            this.lblFT_AC_4000.Location = new System.Drawing.Point(694, 197);
            this.lblFT_AC_4000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_4000.Name = "lblFT_AC_4000";
            this.lblFT_AC_4000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_4000.TabIndex = 113;
            this.lblFT_AC_4000.Text = "NR (125)";
            this.lblFT_AC_4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_3000
            // 
            this.lblFT_UCL_3000.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_3000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_3000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_3000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_3000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_3000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_3000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_3000.HighlightText = false;
            this.lblFT_UCL_3000.Location = new System.Drawing.Point(629, 218);
            this.lblFT_UCL_3000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_3000.Name = "lblFT_UCL_3000";
            this.lblFT_UCL_3000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_3000.TabIndex = 112;
            this.lblFT_UCL_3000.Text = "NR (125)";
            this.lblFT_UCL_3000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_2000
            // 
            this.lblFT_UCL_2000.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_2000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_2000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_2000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_2000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_2000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_2000.HighlightText = false;
            this.lblFT_UCL_2000.Location = new System.Drawing.Point(564, 218);
            this.lblFT_UCL_2000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_2000.Name = "lblFT_UCL_2000";
            this.lblFT_UCL_2000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_2000.TabIndex = 111;
            this.lblFT_UCL_2000.Text = "NR (125)";
            this.lblFT_UCL_2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_3000
            // 
            this.lblFT_AC_3000.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_3000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_3000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_3000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_3000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_3000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_3000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_3000.HighlightText = false;
            this.lblFT_AC_3000.Location = new System.Drawing.Point(629, 197);
            this.lblFT_AC_3000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_3000.Name = "lblFT_AC_3000";
            this.lblFT_AC_3000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_3000.TabIndex = 110;
            this.lblFT_AC_3000.Text = "NR (125)";
            this.lblFT_AC_3000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_2000
            // 
            this.lblFT_AC_2000.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_2000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_2000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_2000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_2000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_2000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_2000.HighlightText = false;
            this.lblFT_AC_2000.Location = new System.Drawing.Point(564, 197);
            this.lblFT_AC_2000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_2000.Name = "lblFT_AC_2000";
            this.lblFT_AC_2000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_2000.TabIndex = 109;
            this.lblFT_AC_2000.Text = "NR (125)";
            this.lblFT_AC_2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_1500
            // 
            this.lblFT_UCL_1500.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_1500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_1500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_1500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_1500.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_1500.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_1500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_1500.HighlightText = false;
            this.lblFT_UCL_1500.Location = new System.Drawing.Point(499, 218);
            this.lblFT_UCL_1500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_1500.Name = "lblFT_UCL_1500";
            this.lblFT_UCL_1500.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_1500.TabIndex = 108;
            this.lblFT_UCL_1500.Text = "NR (125)";
            this.lblFT_UCL_1500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_1000
            // 
            this.lblFT_UCL_1000.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_1000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_1000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_1000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_1000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_1000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_1000.HighlightText = false;
            this.lblFT_UCL_1000.Location = new System.Drawing.Point(434, 218);
            this.lblFT_UCL_1000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_1000.Name = "lblFT_UCL_1000";
            this.lblFT_UCL_1000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_1000.TabIndex = 107;
            this.lblFT_UCL_1000.Text = "NR (125)";
            this.lblFT_UCL_1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_1500
            // 
            this.lblFT_AC_1500.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_1500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_1500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_1500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_1500.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_1500.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_1500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_1500.HighlightText = false;
            this.lblFT_AC_1500.Location = new System.Drawing.Point(499, 197);
            this.lblFT_AC_1500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_1500.Name = "lblFT_AC_1500";
            this.lblFT_AC_1500.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_1500.TabIndex = 106;
            this.lblFT_AC_1500.Text = "NR (125)";
            this.lblFT_AC_1500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_1000
            // 
            this.lblFT_AC_1000.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_1000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_1000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_1000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_1000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_1000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_1000.HighlightText = false;
            this.lblFT_AC_1000.Location = new System.Drawing.Point(434, 197);
            this.lblFT_AC_1000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_1000.Name = "lblFT_AC_1000";
            this.lblFT_AC_1000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_1000.TabIndex = 105;
            this.lblFT_AC_1000.Text = "NR (125)";
            this.lblFT_AC_1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_750
            // 
            this.lblFT_UCL_750.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_750.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_750.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_750.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_750.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_750.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_750.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_750.HighlightText = false;
            this.lblFT_UCL_750.Location = new System.Drawing.Point(369, 218);
            this.lblFT_UCL_750.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_750.Name = "lblFT_UCL_750";
            this.lblFT_UCL_750.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_750.TabIndex = 104;
            this.lblFT_UCL_750.Text = "NR (125)";
            this.lblFT_UCL_750.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_500
            // 
            this.lblFT_UCL_500.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_500.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_500.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_500.HighlightText = false;
            this.lblFT_UCL_500.Location = new System.Drawing.Point(305, 218);
            this.lblFT_UCL_500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_500.Name = "lblFT_UCL_500";
            this.lblFT_UCL_500.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_500.TabIndex = 103;
            this.lblFT_UCL_500.Text = "NR (125)";
            this.lblFT_UCL_500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_750
            // 
            this.lblFT_AC_750.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_750.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_750.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_750.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_750.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_750.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_750.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_750.HighlightText = false;
            this.lblFT_AC_750.Location = new System.Drawing.Point(369, 197);
            this.lblFT_AC_750.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_750.Name = "lblFT_AC_750";
            this.lblFT_AC_750.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_750.TabIndex = 102;
            this.lblFT_AC_750.Text = "NR (125)";
            this.lblFT_AC_750.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_500
            // 
            this.lblFT_AC_500.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_500.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_500.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_500.HighlightText = false;
            this.lblFT_AC_500.Location = new System.Drawing.Point(305, 197);
            this.lblFT_AC_500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_500.Name = "lblFT_AC_500";
            this.lblFT_AC_500.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_500.TabIndex = 101;
            this.lblFT_AC_500.Text = "NR (125)";
            this.lblFT_AC_500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_250
            // 
            this.lblFT_UCL_250.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_250.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_250.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_250.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_250.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_250.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_250.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_250.HighlightText = false;
            this.lblFT_UCL_250.Location = new System.Drawing.Point(240, 218);
            this.lblFT_UCL_250.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_250.Name = "lblFT_UCL_250";
            this.lblFT_UCL_250.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_250.TabIndex = 100;
            this.lblFT_UCL_250.Text = "NR (125)";
            this.lblFT_UCL_250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL_125
            // 
            this.lblFT_UCL_125.BackColor = System.Drawing.Color.White;
            this.lblFT_UCL_125.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_UCL_125.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL_125.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL_125.ForeColor = System.Drawing.Color.Black;
            this.lblFT_UCL_125.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL_125.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL_125.HighlightText = false;
            this.lblFT_UCL_125.Location = new System.Drawing.Point(175, 218);
            this.lblFT_UCL_125.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL_125.Name = "lblFT_UCL_125";
            this.lblFT_UCL_125.Size = new System.Drawing.Size(62, 19);
            this.lblFT_UCL_125.TabIndex = 99;
            this.lblFT_UCL_125.Text = "NR (125)";
            this.lblFT_UCL_125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_250
            // 
            this.lblFT_AC_250.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_250.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_250.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_250.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_250.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_250.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_250.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_250.HighlightText = false;
            this.lblFT_AC_250.Location = new System.Drawing.Point(240, 197);
            this.lblFT_AC_250.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_250.Name = "lblFT_AC_250";
            this.lblFT_AC_250.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_250.TabIndex = 98;
            this.lblFT_AC_250.Text = "NR (125)";
            this.lblFT_AC_250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_AC_125
            // 
            this.lblFT_AC_125.BackColor = System.Drawing.Color.White;
            this.lblFT_AC_125.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_AC_125.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC_125.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC_125.ForeColor = System.Drawing.Color.Black;
            this.lblFT_AC_125.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC_125.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC_125.HighlightText = false;
            this.lblFT_AC_125.Location = new System.Drawing.Point(175, 197);
            this.lblFT_AC_125.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC_125.Name = "lblFT_AC_125";
            this.lblFT_AC_125.Size = new System.Drawing.Size(62, 19);
            this.lblFT_AC_125.TabIndex = 97;
            this.lblFT_AC_125.Text = "NR (125)";
            this.lblFT_AC_125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_8000
            // 
            this.lblFT_HEAD_8000.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_8000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_8000.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_8000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_8000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_8000.HighlightText = false;
            this.lblFT_HEAD_8000.Location = new System.Drawing.Point(822, 175);
            this.lblFT_HEAD_8000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_8000.Name = "lblFT_HEAD_8000";
            this.lblFT_HEAD_8000.Size = new System.Drawing.Size(64, 19);
            this.lblFT_HEAD_8000.TabIndex = 96;
            this.lblFT_HEAD_8000.Text = "8000";
            this.lblFT_HEAD_8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_6000
            // 
            this.lblFT_HEAD_6000.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_6000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_6000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_6000.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_6000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_6000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_6000.HighlightText = false;
            this.lblFT_HEAD_6000.Location = new System.Drawing.Point(757, 175);
            this.lblFT_HEAD_6000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_6000.Name = "lblFT_HEAD_6000";
            this.lblFT_HEAD_6000.Size = new System.Drawing.Size(68, 19);
            this.lblFT_HEAD_6000.TabIndex = 95;
            this.lblFT_HEAD_6000.Text = "6000";
            this.lblFT_HEAD_6000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_4000
            // 
            this.lblFT_HEAD_4000.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_4000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_4000.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_4000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_4000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_4000.HighlightText = false;
            this.lblFT_HEAD_4000.Location = new System.Drawing.Point(690, 175);
            this.lblFT_HEAD_4000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_4000.Name = "lblFT_HEAD_4000";
            this.lblFT_HEAD_4000.Size = new System.Drawing.Size(70, 19);
            this.lblFT_HEAD_4000.TabIndex = 94;
            this.lblFT_HEAD_4000.Text = "4000";
            this.lblFT_HEAD_4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_3000
            // 
            this.lblFT_HEAD_3000.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_3000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_3000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_3000.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_3000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_3000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_3000.HighlightText = false;
            this.lblFT_HEAD_3000.Location = new System.Drawing.Point(626, 175);
            this.lblFT_HEAD_3000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_3000.Name = "lblFT_HEAD_3000";
            this.lblFT_HEAD_3000.Size = new System.Drawing.Size(70, 19);
            this.lblFT_HEAD_3000.TabIndex = 93;
            this.lblFT_HEAD_3000.Text = "3000";
            this.lblFT_HEAD_3000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_2000
            // 
            this.lblFT_HEAD_2000.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_2000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_2000.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_2000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_2000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_2000.HighlightText = false;
            this.lblFT_HEAD_2000.Location = new System.Drawing.Point(561, 175);
            this.lblFT_HEAD_2000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_2000.Name = "lblFT_HEAD_2000";
            this.lblFT_HEAD_2000.Size = new System.Drawing.Size(69, 19);
            this.lblFT_HEAD_2000.TabIndex = 92;
            this.lblFT_HEAD_2000.Text = "2000";
            this.lblFT_HEAD_2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_1500
            // 
            this.lblFT_HEAD_1500.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_1500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_1500.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_1500.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_1500.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_1500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_1500.HighlightText = false;
            this.lblFT_HEAD_1500.Location = new System.Drawing.Point(494, 175);
            this.lblFT_HEAD_1500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_1500.Name = "lblFT_HEAD_1500";
            this.lblFT_HEAD_1500.Size = new System.Drawing.Size(71, 19);
            this.lblFT_HEAD_1500.TabIndex = 91;
            this.lblFT_HEAD_1500.Text = "1500";
            this.lblFT_HEAD_1500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_1000
            // 
            this.lblFT_HEAD_1000.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_1000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_1000.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_1000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_1000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_1000.HighlightText = false;
            this.lblFT_HEAD_1000.Location = new System.Drawing.Point(433, 175);
            this.lblFT_HEAD_1000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_1000.Name = "lblFT_HEAD_1000";
            this.lblFT_HEAD_1000.Size = new System.Drawing.Size(68, 19);
            this.lblFT_HEAD_1000.TabIndex = 90;
            this.lblFT_HEAD_1000.Text = "1000";
            this.lblFT_HEAD_1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_750
            // 
            this.lblFT_HEAD_750.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_750.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_750.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_750.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_750.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_750.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_750.HighlightText = false;
            this.lblFT_HEAD_750.Location = new System.Drawing.Point(367, 175);
            this.lblFT_HEAD_750.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_750.Name = "lblFT_HEAD_750";
            this.lblFT_HEAD_750.Size = new System.Drawing.Size(71, 19);
            this.lblFT_HEAD_750.TabIndex = 89;
            this.lblFT_HEAD_750.Text = "750";
            this.lblFT_HEAD_750.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_500
            // 
            this.lblFT_HEAD_500.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_500.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_500.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_500.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_500.HighlightText = false;
            this.lblFT_HEAD_500.Location = new System.Drawing.Point(301, 175);
            this.lblFT_HEAD_500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_500.Name = "lblFT_HEAD_500";
            this.lblFT_HEAD_500.Size = new System.Drawing.Size(70, 19);
            this.lblFT_HEAD_500.TabIndex = 88;
            this.lblFT_HEAD_500.Text = "500";
            this.lblFT_HEAD_500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_250
            // 
            this.lblFT_HEAD_250.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_250.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_250.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_250.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_250.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_250.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_250.HighlightText = false;
            this.lblFT_HEAD_250.Location = new System.Drawing.Point(233, 175);
            this.lblFT_HEAD_250.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_250.Name = "lblFT_HEAD_250";
            this.lblFT_HEAD_250.Size = new System.Drawing.Size(73, 19);
            this.lblFT_HEAD_250.TabIndex = 87;
            this.lblFT_HEAD_250.Text = "250";
            this.lblFT_HEAD_250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_HEAD_125
            // 
            this.lblFT_HEAD_125.BackColor = System.Drawing.Color.Red;
            this.lblFT_HEAD_125.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_HEAD_125.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_HEAD_125.ForeColor = System.Drawing.Color.White;
            this.lblFT_HEAD_125.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_HEAD_125.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_HEAD_125.HighlightText = false;
            this.lblFT_HEAD_125.Location = new System.Drawing.Point(175, 175);
            this.lblFT_HEAD_125.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_HEAD_125.Name = "lblFT_HEAD_125";
            this.lblFT_HEAD_125.Size = new System.Drawing.Size(62, 19);
            this.lblFT_HEAD_125.TabIndex = 86;
            this.lblFT_HEAD_125.Text = "125";
            this.lblFT_HEAD_125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_UCL
            // 
            this.lblFT_UCL.BackColor = System.Drawing.Color.Transparent;
            this.lblFT_UCL.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_UCL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_UCL.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_UCL.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_UCL.HighlightText = false;
            this.lblFT_UCL.Location = new System.Drawing.Point(74, 218);
            this.lblFT_UCL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_UCL.Name = "lblFT_UCL";
            this.lblFT_UCL.Size = new System.Drawing.Size(98, 19);
            this.lblFT_UCL.TabIndex = 83;
            this.lblFT_UCL.Text = "UCL (dB)";
            this.lblFT_UCL.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFT_AC
            // 
            this.lblFT_AC.BackColor = System.Drawing.Color.Transparent;
            this.lblFT_AC.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AC.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AC.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AC.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AC.HighlightText = false;
            this.lblFT_AC.Location = new System.Drawing.Point(74, 199);
            this.lblFT_AC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AC.Name = "lblFT_AC";
            this.lblFT_AC.Size = new System.Drawing.Size(98, 19);
            this.lblFT_AC.TabIndex = 82;
            this.lblFT_AC.Text = "AC (dB)";
            this.lblFT_AC.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFT_AudiogramFrequency
            // 
            this.lblFT_AudiogramFrequency.BackColor = System.Drawing.Color.Transparent;
            this.lblFT_AudiogramFrequency.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_AudiogramFrequency.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_AudiogramFrequency.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_AudiogramFrequency.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_AudiogramFrequency.HighlightText = false;
            this.lblFT_AudiogramFrequency.Location = new System.Drawing.Point(12, 152);
            this.lblFT_AudiogramFrequency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_AudiogramFrequency.Name = "lblFT_AudiogramFrequency";
            this.lblFT_AudiogramFrequency.Size = new System.Drawing.Size(160, 42);
            this.lblFT_AudiogramFrequency.TabIndex = 81;
            this.lblFT_AudiogramFrequency.Text = "Audiogram Freq. (HZ)";
            this.lblFT_AudiogramFrequency.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // pictEarIcon
            // 
            this.pictEarIcon.BackColor = System.Drawing.Color.Transparent;
            this.pictEarIcon.Location = new System.Drawing.Point(12, 12);
            this.pictEarIcon.Name = "pictEarIcon";
            this.pictEarIcon.Size = new System.Drawing.Size(16, 16);
            this.pictEarIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictEarIcon.TabIndex = 119;
            this.pictEarIcon.TabStop = false;
            // 
            // lblHA_BCL_8000
            // 
            this.lblHA_BCL_8000.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_8000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_8000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_8000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_8000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_8000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_8000.HighlightText = false;
            this.lblHA_BCL_8000.Location = new System.Drawing.Point(824, 125);
            this.lblHA_BCL_8000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_8000.Name = "lblHA_BCL_8000";
            this.lblHA_BCL_8000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_8000.TabIndex = 130;
            this.lblHA_BCL_8000.Text = "NR (125)";
            this.lblHA_BCL_8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_6000
            // 
            this.lblHA_BCL_6000.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_6000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_6000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_6000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_6000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_6000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_6000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_6000.HighlightText = false;
            this.lblHA_BCL_6000.Location = new System.Drawing.Point(759, 125);
            this.lblHA_BCL_6000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_6000.Name = "lblHA_BCL_6000";
            this.lblHA_BCL_6000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_6000.TabIndex = 129;
            this.lblHA_BCL_6000.Text = "NR (125)";
            this.lblHA_BCL_6000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_4000
            // 
            this.lblHA_BCL_4000.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_4000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_4000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_4000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_4000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_4000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_4000.HighlightText = false;
            this.lblHA_BCL_4000.Location = new System.Drawing.Point(694, 125);
            this.lblHA_BCL_4000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_4000.Name = "lblHA_BCL_4000";
            this.lblHA_BCL_4000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_4000.TabIndex = 128;
            this.lblHA_BCL_4000.Text = "NR (125)";
            this.lblHA_BCL_4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_3000
            // 
            this.lblHA_BCL_3000.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_3000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_3000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_3000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_3000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_3000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_3000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_3000.HighlightText = false;
            this.lblHA_BCL_3000.Location = new System.Drawing.Point(629, 125);
            this.lblHA_BCL_3000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_3000.Name = "lblHA_BCL_3000";
            this.lblHA_BCL_3000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_3000.TabIndex = 127;
            this.lblHA_BCL_3000.Text = "NR (125)";
            this.lblHA_BCL_3000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_2000
            // 
            this.lblHA_BCL_2000.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_2000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_2000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_2000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_2000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_2000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_2000.HighlightText = false;
            this.lblHA_BCL_2000.Location = new System.Drawing.Point(564, 125);
            this.lblHA_BCL_2000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_2000.Name = "lblHA_BCL_2000";
            this.lblHA_BCL_2000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_2000.TabIndex = 126;
            this.lblHA_BCL_2000.Text = "NR (125)";
            this.lblHA_BCL_2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_1500
            // 
            this.lblHA_BCL_1500.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_1500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_1500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_1500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_1500.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_1500.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_1500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_1500.HighlightText = false;
            this.lblHA_BCL_1500.Location = new System.Drawing.Point(499, 125);
            this.lblHA_BCL_1500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_1500.Name = "lblHA_BCL_1500";
            this.lblHA_BCL_1500.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_1500.TabIndex = 125;
            this.lblHA_BCL_1500.Text = "NR (125)";
            this.lblHA_BCL_1500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_1000
            // 
            this.lblHA_BCL_1000.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_1000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_1000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_1000.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_1000.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_1000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_1000.HighlightText = false;
            this.lblHA_BCL_1000.Location = new System.Drawing.Point(434, 125);
            this.lblHA_BCL_1000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_1000.Name = "lblHA_BCL_1000";
            this.lblHA_BCL_1000.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_1000.TabIndex = 124;
            this.lblHA_BCL_1000.Text = "NR (125)";
            this.lblHA_BCL_1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_750
            // 
            this.lblHA_BCL_750.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_750.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_750.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_750.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_750.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_750.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_750.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_750.HighlightText = false;
            this.lblHA_BCL_750.Location = new System.Drawing.Point(370, 125);
            this.lblHA_BCL_750.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_750.Name = "lblHA_BCL_750";
            this.lblHA_BCL_750.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_750.TabIndex = 123;
            this.lblHA_BCL_750.Text = "NR (125)";
            this.lblHA_BCL_750.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_500
            // 
            this.lblHA_BCL_500.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_500.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_500.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_500.HighlightText = false;
            this.lblHA_BCL_500.Location = new System.Drawing.Point(305, 125);
            this.lblHA_BCL_500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_500.Name = "lblHA_BCL_500";
            this.lblHA_BCL_500.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_500.TabIndex = 122;
            this.lblHA_BCL_500.Text = "NR (125)";
            this.lblHA_BCL_500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_250
            // 
            this.lblHA_BCL_250.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_250.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_250.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_250.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_250.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_250.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_250.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_250.HighlightText = false;
            this.lblHA_BCL_250.Location = new System.Drawing.Point(240, 125);
            this.lblHA_BCL_250.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_250.Name = "lblHA_BCL_250";
            this.lblHA_BCL_250.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_250.TabIndex = 121;
            this.lblHA_BCL_250.Text = "NR (125)";
            this.lblHA_BCL_250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL_125
            // 
            this.lblHA_BCL_125.BackColor = System.Drawing.Color.White;
            this.lblHA_BCL_125.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHA_BCL_125.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL_125.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL_125.ForeColor = System.Drawing.Color.Black;
            this.lblHA_BCL_125.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL_125.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL_125.HighlightText = false;
            this.lblHA_BCL_125.Location = new System.Drawing.Point(175, 125);
            this.lblHA_BCL_125.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL_125.Name = "lblHA_BCL_125";
            this.lblHA_BCL_125.Size = new System.Drawing.Size(62, 19);
            this.lblHA_BCL_125.TabIndex = 120;
            this.lblHA_BCL_125.Text = "NR (125)";
            this.lblHA_BCL_125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHA_BCL
            // 
            this.lblHA_BCL.BackColor = System.Drawing.Color.Transparent;
            this.lblHA_BCL.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblHA_BCL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblHA_BCL.HighlightBackColor = System.Drawing.Color.White;
            this.lblHA_BCL.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblHA_BCL.HighlightText = false;
            this.lblHA_BCL.Location = new System.Drawing.Point(74, 125);
            this.lblHA_BCL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHA_BCL.Name = "lblHA_BCL";
            this.lblHA_BCL.Size = new System.Drawing.Size(98, 19);
            this.lblHA_BCL.TabIndex = 131;
            this.lblHA_BCL.Text = "* BCL (dB)";
            this.lblHA_BCL.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFT_BCL
            // 
            this.lblFT_BCL.BackColor = System.Drawing.Color.Transparent;
            this.lblFT_BCL.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL.HighlightText = false;
            this.lblFT_BCL.Location = new System.Drawing.Point(74, 239);
            this.lblFT_BCL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL.Name = "lblFT_BCL";
            this.lblFT_BCL.Size = new System.Drawing.Size(98, 19);
            this.lblFT_BCL.TabIndex = 143;
            this.lblFT_BCL.Text = "BCL (dB)";
            this.lblFT_BCL.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFT_BCL_8000
            // 
            this.lblFT_BCL_8000.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_8000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_8000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_8000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_8000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_8000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_8000.HighlightText = false;
            this.lblFT_BCL_8000.Location = new System.Drawing.Point(824, 239);
            this.lblFT_BCL_8000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_8000.Name = "lblFT_BCL_8000";
            this.lblFT_BCL_8000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_8000.TabIndex = 142;
            this.lblFT_BCL_8000.Text = "NR (125)";
            this.lblFT_BCL_8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_6000
            // 
            this.lblFT_BCL_6000.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_6000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_6000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_6000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_6000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_6000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_6000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_6000.HighlightText = false;
            this.lblFT_BCL_6000.Location = new System.Drawing.Point(759, 239);
            this.lblFT_BCL_6000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_6000.Name = "lblFT_BCL_6000";
            this.lblFT_BCL_6000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_6000.TabIndex = 141;
            this.lblFT_BCL_6000.Text = "NR (125)";
            this.lblFT_BCL_6000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_4000
            // 
            this.lblFT_BCL_4000.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_4000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_4000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_4000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_4000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_4000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_4000.HighlightText = false;
            this.lblFT_BCL_4000.Location = new System.Drawing.Point(694, 239);
            this.lblFT_BCL_4000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_4000.Name = "lblFT_BCL_4000";
            this.lblFT_BCL_4000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_4000.TabIndex = 140;
            this.lblFT_BCL_4000.Text = "NR (125)";
            this.lblFT_BCL_4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_3000
            // 
            this.lblFT_BCL_3000.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_3000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_3000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_3000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_3000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_3000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_3000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_3000.HighlightText = false;
            this.lblFT_BCL_3000.Location = new System.Drawing.Point(629, 239);
            this.lblFT_BCL_3000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_3000.Name = "lblFT_BCL_3000";
            this.lblFT_BCL_3000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_3000.TabIndex = 139;
            this.lblFT_BCL_3000.Text = "NR (125)";
            this.lblFT_BCL_3000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_2000
            // 
            this.lblFT_BCL_2000.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_2000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_2000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_2000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_2000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_2000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_2000.HighlightText = false;
            this.lblFT_BCL_2000.Location = new System.Drawing.Point(564, 239);
            this.lblFT_BCL_2000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_2000.Name = "lblFT_BCL_2000";
            this.lblFT_BCL_2000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_2000.TabIndex = 138;
            this.lblFT_BCL_2000.Text = "NR (125)";
            this.lblFT_BCL_2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_1500
            // 
            this.lblFT_BCL_1500.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_1500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_1500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_1500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_1500.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_1500.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_1500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_1500.HighlightText = false;
            this.lblFT_BCL_1500.Location = new System.Drawing.Point(499, 239);
            this.lblFT_BCL_1500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_1500.Name = "lblFT_BCL_1500";
            this.lblFT_BCL_1500.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_1500.TabIndex = 137;
            this.lblFT_BCL_1500.Text = "NR (125)";
            this.lblFT_BCL_1500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_1000
            // 
            this.lblFT_BCL_1000.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_1000.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_1000.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_1000.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_1000.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_1000.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_1000.HighlightText = false;
            this.lblFT_BCL_1000.Location = new System.Drawing.Point(434, 239);
            this.lblFT_BCL_1000.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_1000.Name = "lblFT_BCL_1000";
            this.lblFT_BCL_1000.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_1000.TabIndex = 136;
            this.lblFT_BCL_1000.Text = "NR (125)";
            this.lblFT_BCL_1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_750
            // 
            this.lblFT_BCL_750.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_750.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_750.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_750.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_750.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_750.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_750.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_750.HighlightText = false;
            this.lblFT_BCL_750.Location = new System.Drawing.Point(369, 239);
            this.lblFT_BCL_750.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_750.Name = "lblFT_BCL_750";
            this.lblFT_BCL_750.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_750.TabIndex = 135;
            this.lblFT_BCL_750.Text = "NR (125)";
            this.lblFT_BCL_750.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_500
            // 
            this.lblFT_BCL_500.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_500.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_500.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_500.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_500.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_500.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_500.HighlightText = false;
            this.lblFT_BCL_500.Location = new System.Drawing.Point(305, 239);
            this.lblFT_BCL_500.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_500.Name = "lblFT_BCL_500";
            this.lblFT_BCL_500.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_500.TabIndex = 134;
            this.lblFT_BCL_500.Text = "NR (125)";
            this.lblFT_BCL_500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_250
            // 
            this.lblFT_BCL_250.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_250.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_250.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_250.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_250.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_250.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_250.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_250.HighlightText = false;
            this.lblFT_BCL_250.Location = new System.Drawing.Point(240, 239);
            this.lblFT_BCL_250.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_250.Name = "lblFT_BCL_250";
            this.lblFT_BCL_250.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_250.TabIndex = 133;
            this.lblFT_BCL_250.Text = "NR (125)";
            this.lblFT_BCL_250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFT_BCL_125
            // 
            this.lblFT_BCL_125.BackColor = System.Drawing.Color.White;
            this.lblFT_BCL_125.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFT_BCL_125.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblFT_BCL_125.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblFT_BCL_125.ForeColor = System.Drawing.Color.Black;
            this.lblFT_BCL_125.HighlightBackColor = System.Drawing.Color.White;
            this.lblFT_BCL_125.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblFT_BCL_125.HighlightText = false;
            this.lblFT_BCL_125.Location = new System.Drawing.Point(175, 239);
            this.lblFT_BCL_125.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFT_BCL_125.Name = "lblFT_BCL_125";
            this.lblFT_BCL_125.Size = new System.Drawing.Size(62, 19);
            this.lblFT_BCL_125.TabIndex = 132;
            this.lblFT_BCL_125.Text = "NR (125)";
            this.lblFT_BCL_125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // AudiogramConflictPanel
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblFT_BCL);
            this.Controls.Add(this.lblFT_BCL_8000);
            this.Controls.Add(this.lblFT_BCL_6000);
            this.Controls.Add(this.lblFT_BCL_4000);
            this.Controls.Add(this.lblFT_BCL_3000);
            this.Controls.Add(this.lblFT_BCL_2000);
            this.Controls.Add(this.lblFT_BCL_1500);
            this.Controls.Add(this.lblFT_BCL_1000);
            this.Controls.Add(this.lblFT_BCL_750);
            this.Controls.Add(this.lblFT_BCL_500);
            this.Controls.Add(this.lblFT_BCL_250);
            this.Controls.Add(this.lblFT_BCL_125);
            this.Controls.Add(this.lblHA_BCL);
            this.Controls.Add(this.lblHA_BCL_8000);
            this.Controls.Add(this.lblHA_BCL_6000);
            this.Controls.Add(this.lblHA_BCL_4000);
            this.Controls.Add(this.lblHA_BCL_3000);
            this.Controls.Add(this.lblHA_BCL_2000);
            this.Controls.Add(this.lblHA_BCL_1500);
            this.Controls.Add(this.lblHA_BCL_1000);
            this.Controls.Add(this.lblHA_BCL_750);
            this.Controls.Add(this.lblHA_BCL_500);
            this.Controls.Add(this.lblHA_BCL_250);
            this.Controls.Add(this.lblHA_BCL_125);
            this.Controls.Add(this.pictEarIcon);
            this.Controls.Add(this.lblFT_UCL_8000);
            this.Controls.Add(this.lblFT_AC_8000);
            this.Controls.Add(this.lblFT_UCL_6000);
            this.Controls.Add(this.lblFT_UCL_4000);
            this.Controls.Add(this.lblFT_AC_6000);
            this.Controls.Add(this.lblFT_AC_4000);
            this.Controls.Add(this.lblFT_UCL_3000);
            this.Controls.Add(this.lblFT_UCL_2000);
            this.Controls.Add(this.lblFT_AC_3000);
            this.Controls.Add(this.lblFT_AC_2000);
            this.Controls.Add(this.lblFT_UCL_1500);
            this.Controls.Add(this.lblFT_UCL_1000);
            this.Controls.Add(this.lblFT_AC_1500);
            this.Controls.Add(this.lblFT_AC_1000);
            this.Controls.Add(this.lblFT_UCL_750);
            this.Controls.Add(this.lblFT_UCL_500);
            this.Controls.Add(this.lblFT_AC_750);
            this.Controls.Add(this.lblFT_AC_500);
            this.Controls.Add(this.lblFT_UCL_250);
            this.Controls.Add(this.lblFT_UCL_125);
            this.Controls.Add(this.lblFT_AC_250);
            this.Controls.Add(this.lblFT_AC_125);
            this.Controls.Add(this.lblFT_HEAD_8000);
            this.Controls.Add(this.lblFT_HEAD_6000);
            this.Controls.Add(this.lblFT_HEAD_4000);
            this.Controls.Add(this.lblFT_HEAD_3000);
            this.Controls.Add(this.lblFT_HEAD_2000);
            this.Controls.Add(this.lblFT_HEAD_1500);
            this.Controls.Add(this.lblFT_HEAD_1000);
            this.Controls.Add(this.lblFT_HEAD_750);
            this.Controls.Add(this.lblFT_HEAD_500);
            this.Controls.Add(this.lblFT_HEAD_250);
            this.Controls.Add(this.lblFT_HEAD_125);
            this.Controls.Add(this.lblFT_UCL);
            this.Controls.Add(this.lblFT_AC);
            this.Controls.Add(this.lblFT_AudiogramFrequency);
            this.Controls.Add(this.lblHA_UCL_8000);
            this.Controls.Add(this.lblHA_AC_8000);
            this.Controls.Add(this.lblHA_UCL_6000);
            this.Controls.Add(this.lblHA_UCL_4000);
            this.Controls.Add(this.lblHA_AC_6000);
            this.Controls.Add(this.lblHA_AC_4000);
            this.Controls.Add(this.lblHA_UCL_3000);
            this.Controls.Add(this.lblHA_UCL_2000);
            this.Controls.Add(this.lblHA_AC_3000);
            this.Controls.Add(this.lblHA_AC_2000);
            this.Controls.Add(this.lblHA_UCL_1500);
            this.Controls.Add(this.lblHA_UCL_1000);
            this.Controls.Add(this.lblHA_AC_1500);
            this.Controls.Add(this.lblHA_AC_1000);
            this.Controls.Add(this.lblHA_UCL_750);
            this.Controls.Add(this.lblHA_UCL_500);
            this.Controls.Add(this.lblHA_AC_750);
            this.Controls.Add(this.lblHA_AC_500);
            this.Controls.Add(this.lblHA_UCL_250);
            this.Controls.Add(this.lblHA_UCL_125);
            this.Controls.Add(this.lblHA_AC_250);
            this.Controls.Add(this.lblHA_AC_125);
            this.Controls.Add(this.lblHA_HEAD_8000);
            this.Controls.Add(this.lblHA_HEAD_6000);
            this.Controls.Add(this.lblHA_HEAD_4000);
            this.Controls.Add(this.lblHA_HEAD_3000);
            this.Controls.Add(this.lblHA_HEAD_2000);
            this.Controls.Add(this.lblHA_HEAD_1500);
            this.Controls.Add(this.lblHA_HEAD_1000);
            this.Controls.Add(this.lblHA_HEAD_750);
            this.Controls.Add(this.lblHA_HEAD_500);
            this.Controls.Add(this.lblHA_HEAD_250);
            this.Controls.Add(this.lblHA_HEAD_125);
            this.Controls.Add(this.lblFT_HEADER);
            this.Controls.Add(this.lblHA_HEADER);
            this.Controls.Add(this.lblHA_FORMULA);
            this.Controls.Add(this.lblHA_HEAD_FORMULA);
            this.Controls.Add(this.lblLEGEND);
            this.Controls.Add(this.lblHA_UCL);
            this.Controls.Add(this.lblHA_AC);
            this.Controls.Add(this.lblHA_AudiogramFrequency);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.MaximumSize = new System.Drawing.Size(1001, 300);
            this.MinimumSize = new System.Drawing.Size(1001, 300);
            this.Name = "AudiogramConflictPanel";
            this.Size = new System.Drawing.Size(1001, 300);
            ((System.ComponentModel.ISupportInitialize) (this.pictEarIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
