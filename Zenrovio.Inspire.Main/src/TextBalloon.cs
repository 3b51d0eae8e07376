/*
 * A balloon window that holds a borderless multiline text box with the Info background color. Its
 * text is read and replaced line by line.
 */
namespace Zenrovio.Inspire.Main
{
     using Zenrovio.Shared.Controls.BalloonWindow;
     
     public class TextBalloon : BalloonWindow
     {
          private System.Windows.Forms.TextBox textBox1;

          #region Windows Form Designer generated code
          private void InitializeComponent()
          {
               this.textBox1 = new System.Windows.Forms.TextBox();
               this.SuspendLayout();
               
               // textBox1
               this.textBox1.BackColor = System.Drawing.SystemColors.Info;
               this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
               this.textBox1.Location = new System.Drawing.Point(19, 40);
               this.textBox1.Multiline = true;
               this.textBox1.Name = "textBox1";
               this.textBox1.Size = new System.Drawing.Size(175, 116);
               this.textBox1.TabIndex = 1;
               this.textBox1.Text = "";
               
               // TextBalloon
               this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
               this.ClientSize = new System.Drawing.Size(214, 166);
               this.Controls.Add(this.textBox1);
               this.Location = new System.Drawing.Point(0, 0);
               this.Name = "TextBalloon";
               this.ResumeLayout(false);

          }

          #endregion

          public TextBalloon()
          {
               InitializeComponent();
          }

          /// <summary>
          /// Each array element is one line of the box, and setting the array replaces all existing
          /// text.
          /// </summary>
          public string[] BalloonTextLines
          {
               get { return textBox1.Lines;  }
               set { textBox1.Lines = value; }
          }
     }
}
