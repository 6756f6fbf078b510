using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace UpvWebLauncher
{
    public partial class Form1 : Form
    {
        private readonly ILogger<Form1> _logger;
        private readonly UpvWebLaunchHelper _launchHelper;

        public Form1(ILogger<Form1> logger, UpvWebLaunchHelper launchHelper)
        {
            _logger = logger;
            _launchHelper = launchHelper;
            // The controls must exist before they can be filled from the registry, so
            // InitializeComponent has to run first.
            InitializeComponent();

            textBoxWebUrl.Text = _launchHelper.GetUpvWebServicesUrl();

            var useWeb = _launchHelper.GetUseWeb();
            radioButtonWeb.Checked = useWeb;
            radioButtonLocal.Checked = !useWeb;
        }

        private void radioButtonLocal_CheckedChanged(object sender, EventArgs e)
        {
            // Clears the red warning that OK sets when it appends "/signaling".
            labelUrl.ResetForeColor();
            labelMessage.Text = "";
        }

        private void ButtonCancelClicked(object sender, EventArgs e)
        {
            _logger?.LogDebug("Cancel clicked");
            Application.Exit();
        }

        private void ButtonOkClicked(object sender, EventArgs e)
        {
            string updatedUrl = textBoxWebUrl.Text?.Trim(new char[] { ' ', '/' });
            _logger?.LogInformation("OK clicked, url = {Url}, useWeb = {UseWeb}", updatedUrl, radioButtonWeb.Checked);
            if (radioButtonWeb.Checked)
            {
                if (!(updatedUrl?.EndsWith("/signaling") ?? false))
                {
                    updatedUrl += "/signaling";
                    textBoxWebUrl.Text = updatedUrl;
                    labelUrl.ForeColor = Color.Red;
                    labelMessage.Text = "\"/signaling\" appended, click OK again";
                    return;
                }
            }
            // A null or empty return means the write succeeded, and the app exits straight away.
            var error = _launchHelper.UpdateRegistry(updatedUrl, radioButtonWeb.Checked);
            if (!string.IsNullOrEmpty(error))
            {
                if (MessageBox.Show(error, "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Question)
                    == DialogResult.OK)
                    Application.Exit();
            }
            else
                Application.Exit();
        }
    }
}
