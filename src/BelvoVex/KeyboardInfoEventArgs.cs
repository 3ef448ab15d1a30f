/*
 * Carries an entered user number, password and two device identifiers to event handlers; all four
 * values are fixed at construction and exposed read-only.
 */
using System;

namespace BelvoVex
{
	public class KeyboardInfoEventArgs : EventArgs
	{
		private int _userNumber;
		private string _password;
		private string _idDevice;
		private string _commonIdDevice;

		public KeyboardInfoEventArgs(int userNumber,string password,string idDevice, string commonIdDevice)
		{
			// Values are stored as given, with no checks.
			_userNumber=userNumber;
			_password=password;
			_idDevice=idDevice;
			_commonIdDevice=commonIdDevice;
		}

		public int UserNumber
		{
			get {return _userNumber;}	
		}

		public string IdDevice
		{
			get {return _idDevice;}
		}

		public string Password
		{
			get {return _password;}
		}

		public string CommonIdDevice
		{
			get {return _commonIdDevice;}
		}


	}
}
