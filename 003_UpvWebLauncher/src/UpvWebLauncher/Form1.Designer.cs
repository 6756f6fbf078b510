namespace UpvWebLauncher
{
    partial class Form1
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            radioButtonWeb = new System.Windows.Forms.RadioButton();
            Launch = new System.Windows.Forms.GroupBox();
            radioButtonLocal = new System.Windows.Forms.RadioButton();
            textBoxWebUrl = new System.Windows.Forms.TextBox();
            labelUrl = new System.Windows.Forms.Label();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            label2 = new System.Windows.Forms.Label();
            labelMessage = new System.Windows.Forms.Label();
            Launch.SuspendLayout();
            SuspendLayout();
            // 
            // radioButtonWeb
            // 
            radioButtonWeb.AutoSize = true;
            radioButtonWeb.Location = new System.Drawing.Point(13, 29);
            radioButtonWeb.Name = "radioButtonWeb";
            radioButtonWeb.Size = new System.Drawing.Size(119, 19);
            radioButtonWeb.TabIndex = 0;
            radioButtonWeb.TabStop = true;
            radioButtonWeb.Text = "UPV Web Services";
            radioButtonWeb.UseVisualStyleBackColor = true;
            // 
            // Launch
            // 
            Launch.Controls.Add(radioButtonLocal);
            Launch.Controls.Add(radioButtonWeb);
            Launch.Location = new System.Drawing.Point(47, 77);
            Launch.Name = "Launch";
            Launch.Size = new System.Drawing.Size(200, 100);
            Launch.TabIndex = 1;
            Launch.TabStop = false;
            Launch.Text = "Open With";
            // 
            // radioButtonLocal
            // 
            radioButtonLocal.AutoSize = true;
            radioButtonLocal.Location = new System.Drawing.Point(13, 64);
            radioButtonLocal.Name = "radioButtonLocal";
            radioButtonLocal.Size = new System.Drawing.Size(91, 19);
            radioButtonLocal.TabIndex = 1;
            radioButtonLocal.TabStop = true;
            radioButtonLocal.Text = "Local Viewer";
            radioButtonLocal.UseVisualStyleBackColor = true;
            radioButtonLocal.CheckedChanged += radioButtonLocal_CheckedChanged;
            // 
            // textBoxWebUrl
            // 
            textBoxWebUrl.Location = new System.Drawing.Point(47, 205);
            textBoxWebUrl.Name = "textBoxWebUrl";
            textBoxWebUrl.PlaceholderText = "https://myupvweb.com/signaling";
            textBoxWebUrl.Size = new System.Drawing.Size(337, 23);
            textBoxWebUrl.TabIndex = 2;
            // 
            // labelUrl
            // 
            labelUrl.AutoSize = true;
            labelUrl.Location = new System.Drawing.Point(47, 187);
            labelUrl.Name = "labelUrl";
            labelUrl.Size = new System.Drawing.Size(125, 15);
            labelUrl.TabIndex = 3;
            labelUrl.Text = "UPV Web Services URL";
            // 
            // buttonOk
            // 
            buttonOk.Location = new System.Drawing.Point(310, 249);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(75, 23);
            buttonOk.TabIndex = 4;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += ButtonOkClicked;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(201, 249);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 5;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += ButtonCancelClicked;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(47, 13);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(242, 15);
            label2.TabIndex = 6;
            label2.Text = "Select how to dal with links of type upvapi://";
            // 
            // labelMessage
            // 
            labelMessage.AutoSize = true;
            labelMessage.Location = new System.Drawing.Point(47, 285);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new System.Drawing.Size(0, 15);
            labelMessage.TabIndex = 7;
            // 
            // Form1
            // 
            AcceptButton = buttonOk;
            // The later .NET default font that the 7x15 scale was measured with; net48's smaller
            // one shrinks the buttons until Mono draws no text on them.
            Font = new System.Drawing.Font("Segoe UI", 9F);
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(428, 326);
            Controls.Add(labelMessage);
            Controls.Add(label2);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOk);
            Controls.Add(labelUrl);
            Controls.Add(textBoxWebUrl);
            Controls.Add(Launch);
            Name = "Form1";
            Text = "UPVAPI Selector";
            Launch.ResumeLayout(false);
            Launch.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonWeb;
        private System.Windows.Forms.GroupBox Launch;
        private System.Windows.Forms.RadioButton radioButtonLocal;
        private System.Windows.Forms.TextBox textBoxWebUrl;
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelMessage;
    }
}
