/*
 * Sets the shared web service first, since queries go through it, then runs Pre_AppraiseReportList
 * as the main window.
 */
using System;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.WebService;
namespace ZENLEREX.Client.Pre
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			StaticVariable.sZENLEREXWebService = new ZENLEREXWebService();
			Application.Run(new Pre_AppraiseReportList());
		}
	}
}
