/*
 * Opens a mail draft with no recipient and an escaped subject and body.
 */
using System;
using UnityEngine;

public static class SendMail
{
	public static void EmailUs(string subject, string body) {
		Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}
}
