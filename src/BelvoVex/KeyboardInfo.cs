/*
 * Accumulates one kind of keypad entry, user number or password, as an ordered list of strings;
 * the completion flag starts false and changes only through its setter.
 */
using System.Text;

namespace BelvoVex
{
	public class KeyboardInfo
	{
		private System.Collections.ArrayList _keysSequence;
		private BelvoVex.KeyboardInfo.KeyboardInfoKind _infoKind;
		private bool _infoComplete;

		public BelvoVex.KeyboardInfo.KeyboardInfoKind InfoKind
		{
			get { return _infoKind; }
		}
		
		public bool InfoComplete
		{
			get { return _infoComplete; }
			set { _infoComplete = value; }
		}

		public System.Collections.ArrayList KeysSequence
		{
			get {return _keysSequence;}
			set {_keysSequence=value;}
		}

		public KeyboardInfo(BelvoVex.KeyboardInfo.KeyboardInfoKind infoKind)
		{
			InitClassVariables();
			this._infoKind=infoKind;
		}

		private void InitClassVariables()
		{
			_keysSequence=new System.Collections.ArrayList();
			_infoComplete=false;
		}

		public string GetInfo()
		{
			StringBuilder info=new StringBuilder();
			// Pieces are joined in insertion order, so "1","2","3" give "123"; an empty list gives
			// an empty string.
			for(int i=0;i<KeysSequence.Count;i++)
			{
				info.Append(KeysSequence[i].ToString());
			}
			return info.ToString();
		}
		
		

		public void AddKeyInfo(string keyInfo)
		{
			// Recreates the list if the setter left it null.
			if(_keysSequence==null)
			{
				_keysSequence=new System.Collections.ArrayList();
			}
			_keysSequence.Add(keyInfo);
		}



		public enum KeyboardInfoKind
		{
			USER_NUMBER=1,
			PASSWORD=2,
		}
	}
}
