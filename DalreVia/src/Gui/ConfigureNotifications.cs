/*
 * Dialog for email notifications: it turns them on or off, takes the recipient address, mails a
 * confirmation code to it, checks the code the user types back and stores which evaluation
 * outcomes should trigger mail, all in Settings.Default. The expected code is never stored on its
 * own; it is recomputed from the address plus CheckPrefix through Xr(22) and Md5, so one address
 * yields a different code on another machine or account. The address is stored after Xr(21) and
 * read back through Xr(21). Other code calls the static CheckEmailNotification to decide whether
 * to send and SendMail to send, without opening the dialog. Closing with OK writes the control
 * values back; any other close calls Reload to discard unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GenericHelpers;

using DalreVia.Properties;

namespace DalreVia.Gui
{
  /// <summary>
  /// Dialog to set parameters related to notifications.
  /// </summary>
  public class ConfigureNotifications : Form
  {
    /// <summary>
    /// Indicating which notification level is considered to be sent.
    /// </summary>
    public enum NotificationLevel
    {
      All,                   // Notify always
      SuccessfulEvaluations, // Notify only, if Evaluation was successful
      ExceptionsThrown       // Notify only, if Evaluation ended with exception
    }

    /// <summary>
    /// Appended to the body only when SendMail is called with withPostfix true; signature is
    /// appended to every mail.
    /// </summary>
    private static string postfix = Resources.ConfigureNotifications___Postfix___;
    private static string signature = Resources.ConfigureNotifications___Signature___;
    /// <summary>
    /// Mixes this machine and account into every code, e.g. computer "HOST" and user "USER" give
    /// "~HOST~USER" after the address.
    /// </summary>
    static readonly string CheckPrefix = '~' + SystemInformation.ComputerName + '~' + SystemInformation.UserName;
    static readonly string Tlds = Resources.ConfigureNotifications_tlds_;
    /// <summary>
    /// Local part of letters, digits, '_', '-' or '.'; the domain is dotted labels or a bracketed
    /// numeric start, ending in 2 to 4 letters or 1 to 3 digits.
    /// </summary>
    readonly Regex emailAddressRegex = new Regex(@"([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})");
    /// <summary>
    /// Uses the default case-sensitive comparer, and lookups use the upper-cased extension, so only
    /// upper-case entries can match.
    /// </summary>
    readonly HashSet<string> tldHashSet;
    readonly ToolTip toolTip = new ToolTip();

    /// <summary>
    /// Constructor
    /// </summary>
    public ConfigureNotifications()
    {
      InitializeComponent();
      // RemoveEmptyEntries keeps doubled or trailing commas from adding an empty entry.
      tldHashSet = new HashSet<string>(Tlds.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
      // If this changes the value, CheckedChanged already runs EnableDisableControls.
      checkBoxSendMail.Checked = Settings.Default.NotifyUser;

      // Load e-mail address from settings or initialize with dummy, if not available
      if (!string.IsNullOrEmpty(Settings.Default.MailTo) && emailAddressRegex.IsMatch(Settings.Default.MailTo.Xr(21)))
      {
        // Assigning Text raises TextChanged, which re-validates the address and may write MailTo
        // in memory; a Cancel close reloads it away.
        textBoxMailAddress.Text = Settings.Default.MailTo.Xr(21);
      }
      else
      {
        // Placeholder text; TextBoxMailAddress_Click clears it because it does not match the
        // address pattern.
        textBoxMailAddress.Text = Resources.ConfigureNotifications_Please_enter_your_email_address_here_;
      }

      // Load verify code from settings or initialize with dummy, if not available
      if (!string.IsNullOrEmpty(Settings.Default.VerifyCode))
      {
        // Fails when the stored code was made for another address, machine or account.
        if (CheckVerifyCodeFromSettings())
        {
          // Assigning Text raises TextChanged, which repeats the check against the address box and
          // saves on a match.
          textBoxVerifyCode.Text = Settings.Default.VerifyCode;
          labelVerifyCodeStatus.BackColor = System.Drawing.Color.LightGreen;
          labelVerifyCodeStatus.ForeColor = System.Drawing.Color.Black;
          labelVerifyCodeStatus.Text = Resources.ConfigureNotifications_Confirmmation_code_valid;
        }
        else
        {
          // The verify box click handler clears text that starts with '<' or does not check out.
          textBoxVerifyCode.Text = Resources.ConfigureNotifications__Please_request_a_new_security_code_;
          labelVerifyCodeStatus.BackColor = System.Drawing.Color.OrangeRed;
          labelVerifyCodeStatus.ForeColor = System.Drawing.Color.Black;
          labelVerifyCodeStatus.Text = Resources.ConfigureNotifications_Security_code_invalid;
        }
      }
      else
      {
        textBoxVerifyCode.Text = Resources.ConfigureNotifications__Please_enter_your_security_code_here_;
      }

      // Notification level
      if (Settings.Default.NotificationLevel == (int)NotificationLevel.All)
      {
        radioButtonAllNotifications.Checked = true;
      }
      else if (Settings.Default.NotificationLevel == (int)NotificationLevel.SuccessfulEvaluations)
      {
        radioButtonSuccessfulEvaluations.Checked = true;
      }
      else
      {
        // Any stored number other than All or SuccessfulEvaluations selects this button.
        radioButtonExceptionsThrown.Checked = true;
      }

      // Called directly because assigning an unchanged Checked value raises no event, so the
      // enabled state would otherwise not be applied.
      EnableDisableControls(null, null);
      PrepareToolTips();
    }

    private void PrepareToolTips()
    {
      // Values are milliseconds: 300 ms before showing, 15 s visible, 1 s between tips.
      toolTip.AutomaticDelay = 300;
      toolTip.AutoPopDelay = 15000;
      toolTip.ReshowDelay = 1000;

      // One builder is reused for every tip and cleared after each SetToolTip.
      StringBuilder sb = new StringBuilder();

      sb.Append(Resources.ConfigureNotifications_Enable_disable_all_email_notifications_);
      toolTip.SetToolTip(checkBoxSendMail, sb.ToString());
      sb.Clear();

      sb.Append(Resources.ConfigureNotifications_After_pressing_this_button__an_email_with_a_security_code___);
      toolTip.SetToolTip(buttonGetVerifyCode, sb.ToString());
      sb.Clear();

      sb.Append(Resources.ConfigureNotifications_This_automatically_checks_whether_the_security_code_is_correct_);
      toolTip.SetToolTip(labelVerifyCodeStatus, sb.ToString());
      sb.Clear();

      sb.Append(Resources.ConfigureNotifications_Please_insert_the_security_code_received_by_email___);
      toolTip.SetToolTip(textBoxVerifyCode, sb.ToString());
      sb.Clear();

      sb.Append(Resources.ConfigureNotifications_Receive_notification_for_successful_and_unsuccessful_Evaluation_Sessions___);
      toolTip.SetToolTip(radioButtonAllNotifications, sb.ToString());
      sb.Clear();

      sb.Append(Resources.ConfigureNotifications_Receive_notification_only_for_successful_Evaluation_Sessions_);
      toolTip.SetToolTip(radioButtonSuccessfulEvaluations, sb.ToString());
      sb.Clear();

      sb.Append(Resources.ConfigureNotifications_Receive_notification_for_unsuccessful_Evaluation_Sessions__);
      toolTip.SetToolTip(radioButtonExceptionsThrown, sb.ToString());
      sb.Clear();
    }

    /// <summary>
    /// Decides wether to send an e-mail or not, depending on user preference and notificationLevel.
    /// </summary>
    /// <param name="notificationLevel">Indicates the notification level whether to send an e-mail or not.</param>
    /// <returns>Flag whether to send an e-mail or not.</returns>
    public static bool CheckEmailNotification(NotificationLevel notificationLevel)
    {
      // Upper-casing first means "ipmi" in any letter case never gets mail.
      if (SystemInformation.UserName.ToUpper().Equals("IPMI"))
      {
        return false;
      }

      if (!Settings.Default.NotifyUser)
      {
        return false;
      }

      // Passes when the requested level equals the stored one or the stored one is All. Example:
      // stored ExceptionsThrown (2), request SuccessfulEvaluations (1): 1 != 2 and 2 != 0, so
      // false; with stored All every request passes.
      if ((int)notificationLevel != Settings.Default.NotificationLevel && Settings.Default.NotificationLevel != (int)NotificationLevel.All)
      {
        return false;
      }

      if (string.IsNullOrEmpty(Settings.Default.MailTo))
      {
        return false;
      }

      // Also rejects a code that was cleared when the dialog closed with an invalid entry.
      if (!CheckVerifyCodeFromSettings())
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Recomputes the code from the stored address and compares it with the stored code; empty
    /// address or code gives false.
    /// </summary>
    private static bool CheckVerifyCodeFromSettings()
    {
      if (string.IsNullOrEmpty(Settings.Default.MailTo))
      {
        return false;
      }

      if (string.IsNullOrEmpty(Settings.Default.VerifyCode))
      {
        return false;
      }

      if (Settings.Default.VerifyCode.Equals((Settings.Default.MailTo.Xr(21) + CheckPrefix).Xr(22).Md5()))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Checks the two text boxes, colours the status label, and on a match saves address and code
    /// at once, whatever way the dialog is closed later.
    /// </summary>
    private bool CheckVerifyCodeFromControls()
    {
      if (textBoxVerifyCode.Text.Equals((textBoxMailAddress.Text + CheckPrefix).Xr(22).Md5()))
      {
        labelVerifyCodeStatus.BackColor = System.Drawing.Color.LightGreen;
        labelVerifyCodeStatus.ForeColor = System.Drawing.Color.Black;
        labelVerifyCodeStatus.Text = Resources.ConfigureNotifications_Confirmmation_code_valid;

        // Stored through Xr(21), the form CheckVerifyCodeFromSettings reads back through Xr(21).
        Settings.Default.MailTo = textBoxMailAddress.Text.Xr(21);
        Settings.Default.VerifyCode = textBoxVerifyCode.Text;
        Settings.Default.Save();

        return true;
      }
      else
      {
        labelVerifyCodeStatus.BackColor = System.Drawing.Color.OrangeRed;
        labelVerifyCodeStatus.ForeColor = System.Drawing.Color.Black;
        labelVerifyCodeStatus.Text = Resources.ConfigureNotifications_Security_code_invalid;

        return false;
      }
    }

    private void ConfigureNotifications_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (DialogResult == DialogResult.OK)
      {
        // Save settings
        Settings.Default.NotifyUser = checkBoxSendMail.Checked;

        // Check e-mail address format, needed only while notifications are on
        if (checkBoxSendMail.Checked && !CheckEmailAddressIsValid())
        {
          // Keeps the dialog open; the steps below still run.
          e.Cancel = true;
        }

        // Runs even with notifications off; on a mismatch the stored code is cleared, so
        // CheckEmailNotification returns false until a valid code is entered.
        if (!CheckVerifyCodeFromControls())
        {
          MessageBox.Show(
            Resources.ConfigureNotifications_The_security_code_entered_is_invalid_,
            Resources.ConfigureNotifications_Please_request_a_new_security_code,
            MessageBoxButtons.OK,
            MessageBoxIcon.Warning);

          Settings.Default.VerifyCode = string.Empty;
        }

        // Remember notification level
        if (radioButtonAllNotifications.Checked)
        {
          Settings.Default.NotificationLevel = (int)NotificationLevel.All;
        }
        else if (radioButtonSuccessfulEvaluations.Checked)
        {
          Settings.Default.NotificationLevel = (int)NotificationLevel.SuccessfulEvaluations;
        }
        else
        {
          Settings.Default.NotificationLevel = (int)NotificationLevel.ExceptionsThrown;
        }
        // One Save persists NotifyUser, the level and any cleared code.
        Settings.Default.Save();
      }
      else
      {
        // Cancel drops an address that was typed but not confirmed by OK
        Settings.Default.Reload();
      }
    }

    /// <summary>
    /// Validates the trimmed address by pattern and known extension; on success writes MailTo in
    /// memory only and enables the request button. The button is disabled first so every failing
    /// path leaves it off.
    /// </summary>
    private bool CheckEmailAddressIsValid()
    {
      SuspendLayout();

      buttonGetVerifyCode.Enabled = false;

      if (string.IsNullOrEmpty(textBoxMailAddress.Text.Trim()))
      {
        ResumeLayout();
        return false;
      }

      string mailAddressExtension = (textBoxMailAddress.Text.Trim().Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? string.Empty).ToUpper();

      if (emailAddressRegex.IsMatch(textBoxMailAddress.Text.Trim()) && tldHashSet.Contains(mailAddressExtension))
      {
        Settings.Default.MailTo = textBoxMailAddress.Text.Trim().Xr(21);
        buttonGetVerifyCode.Enabled = true;
        ResumeLayout();
        return true;
      }

      ResumeLayout();
      return false;
    }

    private void TextBoxMailAddress_Click(object sender, System.EventArgs e)
    {
      // Clears the placeholder or an invalid entry on click; a matching address is kept.
      if (!emailAddressRegex.IsMatch(textBoxMailAddress.Text.Trim()))
      {
        textBoxMailAddress.Text = string.Empty;
      }
    }

    private void TextBoxVerifyCode_Click(object sender, System.EventArgs e)
    {
      // Calling CheckVerifyCodeFromControls here also updates the label and may save. Clearing
      // raises TextChanged, but the empty text skips the check.
      if (textBoxVerifyCode.Text.StartsWith("<") || !CheckVerifyCodeFromControls())
      {
        textBoxVerifyCode.Text = string.Empty;
      }
    }

    /// <summary>
    /// Sends only after the address validates, which also sets MailTo to the trimmed text; SendMail
    /// mails to that stored value.
    /// </summary>
    private void ButtonGetEmailValidationCode_Click(object sender, System.EventArgs e)
    {
      if (CheckEmailAddressIsValid())
      {
        StringBuilder sb = new StringBuilder();
        string subject = string.Format(Resources.ConfigureNotifications_Security_code_for_the_PC___0__, SystemInformation.ComputerName);

        sb.AppendLine(string.Format(
          Resources.ConfigureNotifications_This_is_the_security_code_you_need_to_receive_email_notifications_from_the_DalreVia_c__on_the_PC___X__,
          SystemInformation.ComputerName));
        sb.AppendLine();
        sb.AppendLine(Resources.ConfigureNotifications_Please_enter_this_code_in_the_appropriate_field_under__Extras______Configure_notifications__);
        sb.AppendLine();
        sb.AppendLine(Resources.ConfigureNotifications_Security_code + ": " + (textBoxMailAddress.Text + CheckPrefix).Xr(22).Md5());
        sb.AppendLine();

        // Exceptions from sending propagate; the confirmation box appears only after Send returns.
        SendMail(subject, sb.ToString(), false);

        MessageBox.Show(
          string.Format(
            Resources.ConfigureNotifications_An_email_with_the_security_code_for_the_PC___X___has_just_been_sent_to_the_address___Y___,
            SystemInformation.ComputerName,
            Settings.Default.MailTo.Xr(21)),
          Resources.ConfigureNotifications_Security_code_sent,
          MessageBoxButtons.OK,
          MessageBoxIcon.Information);
      }
    }

    private void TextBoxVerifyCode_TextChanged(object sender, System.EventArgs e)
    {
      // Skipped on empty text so clearing the box does not mark the code invalid.
      if (!string.IsNullOrEmpty(textBoxVerifyCode.Text))
      {
        CheckVerifyCodeFromControls();
      }
    }

    private void TextBoxMailAddress_TextChanged(object sender, System.EventArgs e)
    {
      // A changed address re-checks an existing code, so a code for the old address turns invalid.
      if (!string.IsNullOrEmpty(textBoxVerifyCode.Text))
      {
        CheckVerifyCodeFromControls();
      }

      buttonGetVerifyCode.Enabled = CheckEmailAddressIsValid();
    }

    /// <summary>
    /// Each control passed to the callback whose Tag is not "NODISABLE" follows the checkbox.
    /// tableLayoutPanel1 carries that tag because disabling a container disables its children,
    /// which would include the checkbox itself.
    /// </summary>
    private void EnableDisableControls(object sender, System.EventArgs e)
    {
      // Disable all controls but the value for notifications...
      this.ForAllControls(control =>
      {
        if (control.Tag == null || !((string)control.Tag).Equals("NODISABLE"))
        {
          control.Enabled = checkBoxSendMail.Checked;
        }
      });
    }

    /// <summary>
    /// Sends e-mail.
    /// </summary>
    /// <param name="subject">E-mail subject.</param>
    /// <param name="body">E-mail body.</param>
    /// <param name="withPostfix">Indicates whether to apply the optional postfix or not.</param>
    public static void SendMail(string subject, string body, bool withPostfix = true)
    {
      // Sender address, display name, SMTP host, port and login each come from Xr with a fixed
      // number.
      MailAddress from = new MailAddress("".Xr(19), "".Xr(18));
      // The MailAddress constructor throws on text not in address form.
      MailAddress to = new MailAddress(Settings.Default.MailTo.Xr(21));
      MailMessage message = new MailMessage(from, to);
      message.Subject = subject;
      message.Body = body + signature;
      if (withPostfix) message.Body += postfix;

      // int.Parse throws FormatException if the port text is not a number.
      SmtpClient client = new SmtpClient("".Xr(11),
        int.Parse(
        "".Xr(17)))
      {
        Credentials = new NetworkCredential("".Xr(19), "".Xr(18)),
        EnableSsl = true
      };

      // Sends synchronously on the caller's thread; SMTP errors propagate to the caller.
      client.Send(message);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Besides layout, tags the checkbox, both OK/Cancel buttons and two panels "NODISABLE" and
    /// wires every event handler of the dialog.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigureNotifications));
      this.checkBoxSendMail = new CheckBox();
      this.textBoxMailAddress = new TextBox();
      this.tableLayoutPanel1 = new TableLayoutPanel();
      this.textBoxVerifyCode = new TextBox();
      this.tableLayoutPanelButtons = new TableLayoutPanel();
      this.buttonCancel = new Button();
      this.buttonOk = new Button();
      this.labelValidationCode = new Label();
      this.buttonGetVerifyCode = new Button();
      this.labelVerifyCodeStatus = new Label();
      this.tableLayoutPanel2 = new TableLayoutPanel();
      this.radioButtonExceptionsThrown = new RadioButton();
      this.radioButtonAllNotifications = new RadioButton();
      this.radioButtonSuccessfulEvaluations = new RadioButton();
      this.label1 = new Label();
      this.tableLayoutPanel1.SuspendLayout();
      this.tableLayoutPanelButtons.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // checkBoxSendMail
      // 
      resources.ApplyResources(this.checkBoxSendMail, "checkBoxSendMail");
      this.checkBoxSendMail.Name = "checkBoxSendMail";
      this.checkBoxSendMail.Tag = "NODISABLE";
      this.checkBoxSendMail.UseVisualStyleBackColor = true;
      this.checkBoxSendMail.CheckedChanged += new System.EventHandler(this.EnableDisableControls);
      // 
      // textBoxMailAddress
      // 
      resources.ApplyResources(this.textBoxMailAddress, "textBoxMailAddress");
      this.textBoxMailAddress.BackColor = System.Drawing.SystemColors.Control;
      this.tableLayoutPanel1.SetColumnSpan(this.textBoxMailAddress, 2);
      this.textBoxMailAddress.Name = "textBoxMailAddress";
      this.textBoxMailAddress.Click += new System.EventHandler(this.TextBoxMailAddress_Click);
      this.textBoxMailAddress.TextChanged += new System.EventHandler(this.TextBoxMailAddress_TextChanged);
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.textBoxVerifyCode, 1, 4);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanelButtons, 0, 5);
      this.tableLayoutPanel1.Controls.Add(this.textBoxMailAddress, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.checkBoxSendMail, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.labelValidationCode, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this.buttonGetVerifyCode, 3, 0);
      this.tableLayoutPanel1.Controls.Add(this.labelVerifyCodeStatus, 3, 4);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.Tag = "NODISABLE";
      // 
      // textBoxVerifyCode
      // 
      resources.ApplyResources(this.textBoxVerifyCode, "textBoxVerifyCode");
      this.textBoxVerifyCode.BackColor = System.Drawing.SystemColors.Control;
      this.tableLayoutPanel1.SetColumnSpan(this.textBoxVerifyCode, 2);
      this.textBoxVerifyCode.Name = "textBoxVerifyCode";
      this.textBoxVerifyCode.Click += new System.EventHandler(this.TextBoxVerifyCode_Click);
      this.textBoxVerifyCode.TextChanged += new System.EventHandler(this.TextBoxVerifyCode_TextChanged);
      // 
      // tableLayoutPanelButtons
      // 
      resources.ApplyResources(this.tableLayoutPanelButtons, "tableLayoutPanelButtons");
      this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanelButtons, 4);
      this.tableLayoutPanelButtons.Controls.Add(this.buttonCancel, 2, 0);
      this.tableLayoutPanelButtons.Controls.Add(this.buttonOk, 1, 0);
      this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
      this.tableLayoutPanelButtons.Tag = "NODISABLE";
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Tag = "NODISABLE";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // buttonOk
      // 
      resources.ApplyResources(this.buttonOk, "buttonOk");
      this.buttonOk.DialogResult = DialogResult.OK;
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.Tag = "NODISABLE";
      this.buttonOk.UseVisualStyleBackColor = true;
      // 
      // labelValidationCode
      // 
      resources.ApplyResources(this.labelValidationCode, "labelValidationCode");
      this.labelValidationCode.Name = "labelValidationCode";
      // 
      // buttonGetVerifyCode
      // 
      resources.ApplyResources(this.buttonGetVerifyCode, "buttonGetVerifyCode");
      this.buttonGetVerifyCode.Name = "buttonGetVerifyCode";
      this.buttonGetVerifyCode.UseVisualStyleBackColor = true;
      this.buttonGetVerifyCode.Click += new System.EventHandler(this.ButtonGetEmailValidationCode_Click);
      // 
      // labelVerifyCodeStatus
      // 
      resources.ApplyResources(this.labelVerifyCodeStatus, "labelVerifyCodeStatus");
      this.labelVerifyCodeStatus.BorderStyle = BorderStyle.FixedSingle;
      this.labelVerifyCodeStatus.Name = "labelVerifyCodeStatus";
      // 
      // tableLayoutPanel2
      // 
      resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
      this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 4);
      this.tableLayoutPanel2.Controls.Add(this.radioButtonExceptionsThrown, 2, 0);
      this.tableLayoutPanel2.Controls.Add(this.radioButtonAllNotifications, 3, 0);
      this.tableLayoutPanel2.Controls.Add(this.radioButtonSuccessfulEvaluations, 1, 0);
      this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      // 
      // radioButtonExceptionsThrown
      // 
      resources.ApplyResources(this.radioButtonExceptionsThrown, "radioButtonExceptionsThrown");
      this.radioButtonExceptionsThrown.Name = "radioButtonExceptionsThrown";
      this.radioButtonExceptionsThrown.TabStop = true;
      this.radioButtonExceptionsThrown.UseVisualStyleBackColor = true;
      // 
      // radioButtonAllNotifications
      // 
      resources.ApplyResources(this.radioButtonAllNotifications, "radioButtonAllNotifications");
      this.radioButtonAllNotifications.Name = "radioButtonAllNotifications";
      this.radioButtonAllNotifications.TabStop = true;
      this.radioButtonAllNotifications.UseVisualStyleBackColor = true;
      // 
      // radioButtonSuccessfulEvaluations
      // 
      resources.ApplyResources(this.radioButtonSuccessfulEvaluations, "radioButtonSuccessfulEvaluations");
      this.radioButtonSuccessfulEvaluations.Name = "radioButtonSuccessfulEvaluations";
      this.radioButtonSuccessfulEvaluations.TabStop = true;
      this.radioButtonSuccessfulEvaluations.UseVisualStyleBackColor = true;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // ConfigureNotifications
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.tableLayoutPanel1);
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.Name = "ConfigureNotifications";
      this.ShowInTaskbar = false;
      this.FormClosing += new FormClosingEventHandler(this.ConfigureNotifications_FormClosing);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.tableLayoutPanelButtons.ResumeLayout(false);
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// InitializeComponent never assigns this, so the check in Dispose skips it.
    /// </summary>
    private IContainer components = null;
    private CheckBox checkBoxSendMail;
    private TextBox textBoxMailAddress;
    private TableLayoutPanel tableLayoutPanel1;
    private TableLayoutPanel tableLayoutPanelButtons;
    private Button buttonCancel;
    private Button buttonOk;
    private Button buttonGetVerifyCode;
    private TextBox textBoxVerifyCode;
    private Label labelValidationCode;
    private Label labelVerifyCodeStatus;
    private TableLayoutPanel tableLayoutPanel2;
    private RadioButton radioButtonExceptionsThrown;
    private RadioButton radioButtonAllNotifications;
    private RadioButton radioButtonSuccessfulEvaluations;
    private Label label1;
  }
}
