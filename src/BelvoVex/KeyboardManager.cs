using System;
using System.Timers;
using System.Collections;
using System.Text;
using DeviceConnections;

namespace BelvoVex
{
	//evento que ocorre quando o numero de utilizador ou a password sao introduzidos
	public delegate void OnResultKeyboardEventHandler(object sender,KeyboardInfoEventArgs e);
	
	/// <summary>
	/// Collects key presses into _currentInfo, which is created on first use, and raises
	/// OnResultKeyboard when Enter completes an entry. Only CARD_PASSWORD and PASSWORD handle keys
	/// and Enter.
	/// </summary>
	public class KeyboardManager
	{
		//referencia do dispositivo e digitacao actual -> armazenando numeros introduzidos, digitos do numero do utilizador e password
		private DeviceConnections.DeviceConnection _device;
		private System.Collections.Hashtable _currentInfo;
		private string _defaultLCDMessage;
		private BelvoVex.KeyboardManager.AutenticationType _autType;
		private bool _isListen=false;
		private System.Timers.Timer _timer;

		public event OnResultKeyboardEventHandler OnResultKeyboard;

		

		
		
		public bool IsListen
		{
			get{return _isListen;}	
		}

		public BelvoVex.KeyboardManager.AutenticationType AutType
		{
			get{return _autType;}
		}

		public Hashtable CurrentInfo
		{
			get {return _currentInfo;}
		}

		public string DefaultLCDMessage
		{
			get {return _defaultLCDMessage;}
		}

		public DeviceConnections.DeviceConnection Device
		{
			get {return _device;}
		}


		/// <summary>
		/// Construtor especial, necessita do tipo de autenticacao.
		/// </summary>
		/// <param name="deviceRef"></param>
		public KeyboardManager(DeviceConnections.DeviceConnection deviceRef,BelvoVex.KeyboardManager.AutenticationType autType)
		{
			InitClassVariables();
			this._device=deviceRef;
			this._autType=autType;
			// Card types and NOT_DEFINED prompt for a card; only PASSWORD asks for a user number.
			// Either branch replaces the "Bem Vindo" set in InitClassVariables.
			if(_autType==BelvoVex.KeyboardManager.AutenticationType.CARD_PASSWORD || _autType==BelvoVex.KeyboardManager.AutenticationType.CARD || _autType==BelvoVex.KeyboardManager.AutenticationType.NOT_DEFINED)
			{
				_defaultLCDMessage="Apresente Cartao";
			}
			else
			{
				_defaultLCDMessage="Introduza Utilizador";
			}
			_timer=new System.Timers.Timer();
			// Elapsed runs on a thread-pool thread, clears the entry and restores the default
			// message. ResetInfoListen stops the timer, so it fires at most once per StartTimer.
			_timer.Interval=5000;
			_timer.Elapsed+=new ElapsedEventHandler(this._timer_Elapsed);
		}

		private void InitClassVariables()
		{
			this._device=null;
			this._defaultLCDMessage="Bem Vindo";
			this._isListen=false;
		}


		//processa as teclas carregadas no caso de autenticacao card + password
		private void ProcessKeysSequenceCardPassword(DeviceConnection.BraveroKey braveroKey)
		{
			StringBuilder lcdInfo=new StringBuilder();
			//se nao acumulou nada, aloca
			if(_currentInfo==null)
			{
				_currentInfo=new Hashtable();
			}
			//aloca a info da password caso ainda nao tenha sido alocada
			if(!_currentInfo.Contains(BelvoVex.KeyboardInfo.KeyboardInfoKind.PASSWORD))
			{
				_currentInfo.Add(BelvoVex.KeyboardInfo.KeyboardInfoKind.PASSWORD, new BelvoVex.KeyboardInfo(BelvoVex.KeyboardInfo.KeyboardInfoKind.PASSWORD) );
			}
			// Card mode collects only a password; no USER_NUMBER entry is ever made here.
			KeyboardInfo passwordInfo=(KeyboardInfo)_currentInfo[KeyboardInfo.KeyboardInfoKind.PASSWORD];
			//se a info da password ainda nao esta completa, insere os digitos
			if(!passwordInfo.InfoComplete)
			{
				lcdInfo.Append("Introduza Password: ");
				// Stores the key's enum value as text, so GetInfo yields those values joined.
				passwordInfo.AddKeyInfo(((int)braveroKey).ToString());

				for(int i=0;i<passwordInfo.KeysSequence.Count;i++)
				{
					// One asterisk per stored key, e.g. four keys show "****".
					lcdInfo.Append("*");
				}
			}
			//carrega menu para o lcd
			_device.WriteToLCD(0,0,lcdInfo.ToString());
		}


		//processa as teclas carregadas no caso de autenticacao PASSWORD
		private void ProcessKeysSequencePassword(DeviceConnection.BraveroKey braveroKey)
		{
			StringBuilder lcdInfo=new StringBuilder();
			//se nao acumulou nada, aloca
			if(_currentInfo==null)
			{
				_currentInfo=new Hashtable();
			}
			//aloca a info do numero de utilizador caso ainda nao tenha sido alocada
			if(!_currentInfo.Contains(BelvoVex.KeyboardInfo.KeyboardInfoKind.USER_NUMBER))
			{
				_currentInfo.Add(BelvoVex.KeyboardInfo.KeyboardInfoKind.USER_NUMBER, new BelvoVex.KeyboardInfo(BelvoVex.KeyboardInfo.KeyboardInfoKind.USER_NUMBER) );
			}
			KeyboardInfo userInfo=(KeyboardInfo)_currentInfo[KeyboardInfo.KeyboardInfoKind.USER_NUMBER];
			//se a info do numero do utilizador ainda nao esta completa, insere os digitos
			if(!userInfo.InfoComplete)
			{
				// Both labels are 20 characters, so digits and asterisks start at the same column.
				lcdInfo.Append("Nr Utilizador:      ");
				userInfo.AddKeyInfo(((int)braveroKey).ToString());
				
				for(int i=0;i<userInfo.KeysSequence.Count;i++)
				{
					lcdInfo.Append(userInfo.KeysSequence[i].ToString());
				}
			}
			//caso esteja completa, aloca e insere as teclas carregadas para password
			else
			{
				if(!_currentInfo.Contains(BelvoVex.KeyboardInfo.KeyboardInfoKind.PASSWORD))
				{
					_currentInfo.Add(BelvoVex.KeyboardInfo.KeyboardInfoKind.PASSWORD, new BelvoVex.KeyboardInfo(BelvoVex.KeyboardInfo.KeyboardInfoKind.PASSWORD) );
				}
				KeyboardInfo passwordInfo=(KeyboardInfo)_currentInfo[KeyboardInfo.KeyboardInfoKind.PASSWORD];
				//se a info da password ainda nao esta completa, insere os digitos
				if(!passwordInfo.InfoComplete)
				{
					lcdInfo.Append("Introduza Password: ");
					passwordInfo.AddKeyInfo(((int)braveroKey).ToString());

					for(int i=0;i<passwordInfo.KeysSequence.Count;i++)
					{
						lcdInfo.Append("*");
					}
				}
			}

			//carrega menu para o lcd
			_device.WriteToLCD(0,0,lcdInfo.ToString());
			
		}

		private void ProcessCardPasswordEnterCommand()
		{
			// Stays -1 because card mode never collects a user number.
			int userNumber=-1;
			string password=string.Empty;
			//caso o user esteja com a informacao completa
			if(_currentInfo!=null && _currentInfo.ContainsKey(KeyboardInfo.KeyboardInfoKind.PASSWORD))
			{
				KeyboardInfo passwordInfo=(KeyboardInfo)_currentInfo[KeyboardInfo.KeyboardInfoKind.PASSWORD];
				passwordInfo.InfoComplete=true;
				// The password is read before ResetInfoListen clears the table, and the table is
				// cleared before handlers run.
				password=passwordInfo.GetInfo();
				//limpa a lista de digitos da password e numero do utilizador
				ResetInfoListen();
				//envia evento que a espera o numero do utilizador e a password
				this._OnResultKeyboard(this,new KeyboardInfoEventArgs(userNumber,password,_device.IdDevice,_device.IdDevice));
			}
		}

		//caso seja uma autenticacao com formato de envio = numeroUtilizador + password
		//processa as teclas do tipo entrar
		private void ProcessPasswordEnterCommand()
		{
			int userNumber=-1;
			string password=string.Empty;
			// Enter before any key press does nothing.
			if(_currentInfo==null)
			{
				return;
			}
			//caso o user esteja a introduzir a passwrd
			if(_currentInfo.ContainsKey(KeyboardInfo.KeyboardInfoKind.USER_NUMBER) && !_currentInfo.ContainsKey(KeyboardInfo.KeyboardInfoKind.PASSWORD))
			{
				((KeyboardInfo)_currentInfo[KeyboardInfo.KeyboardInfoKind.USER_NUMBER]).InfoComplete=true;
				// First Enter closes the user number. The PASSWORD entry is created only by the
				// next key press, so a second Enter straight away lands here again.
				_device.WriteToLCD(0,0,"Introduza password: ");
			}
			//caso o user esteja com a informacao completa
			else if(_currentInfo.ContainsKey(KeyboardInfo.KeyboardInfoKind.USER_NUMBER) && _currentInfo.ContainsKey(KeyboardInfo.KeyboardInfoKind.PASSWORD))
			{
				KeyboardInfo passwordInfo=(KeyboardInfo)_currentInfo[KeyboardInfo.KeyboardInfoKind.PASSWORD];
				KeyboardInfo userInfo=(KeyboardInfo)_currentInfo[KeyboardInfo.KeyboardInfoKind.USER_NUMBER];
				passwordInfo.InfoComplete=true;
				userInfo.InfoComplete=true;
				password=passwordInfo.GetInfo();
				// The joined entries, e.g. "1234", become 1234. Convert.ToInt32 throws when there
				// are more digits than an int holds, and that happens before ResetInfoListen runs.
				userNumber=Convert.ToInt32(userInfo.GetInfo());
				//limpa a lista de digitos da password e numero do utilizador
				ResetInfoListen();
				//envia evento que a espera o numero do utilizador e a password
				this._OnResultKeyboard(this,new KeyboardInfoEventArgs(userNumber,password,_device.IdDevice,_device.IdDevice));
			}
		}


		public void StartTimer()
		{
			_timer.Start();
		}

		public void StopTimer()
		{
			_timer.Stop();
		}

		public void StartKeysListen()
		{
			_isListen=true;
		}

		public void StopKeysListen()
		{
			_isListen=false;
		}


		public void AddKey(DeviceConnection.BraveroKey braveroKey)
		{
			// Card mode takes keys only after StartKeysListen; PASSWORD mode always takes them.
			// CARD and NOT_DEFINED ignore keys.
			switch(this._autType)
			{
				case AutenticationType.CARD_PASSWORD:
					//se o mic esta a escuta
					if(_isListen)
					{
						ProcessKeysSequenceCardPassword(braveroKey);
					}
				break;
				case AutenticationType.PASSWORD:
					ProcessKeysSequencePassword(braveroKey);
				break;
			}
		}


		public void ResetInfoListen()
		{
			if(_currentInfo!=null)
			{
				_currentInfo.Clear();
			}
			else
			{
				// Reset always leaves an empty table, never null.
				_currentInfo=new Hashtable();
			}
			// Stops the timer whichever path cleared the entry.
			StopTimer();
			//se for password card
			if(this._autType==AutenticationType.CARD_PASSWORD)
			{
				// Card mode needs StartKeysListen again before it accepts the next password.
				StopKeysListen();
			}
		}

		public void WriteToLCDDefaultMessage()
		{
			_device.WriteToLCD(0,0,this._defaultLCDMessage);
		}

		public void EnterCommand()
		{
			// CARD and NOT_DEFINED ignore Enter.
			switch(this._autType)
			{
				case AutenticationType.CARD_PASSWORD:
					ProcessCardPasswordEnterCommand();
				break;
				case AutenticationType.PASSWORD:
					ProcessPasswordEnterCommand();
				break;
			}
		}

		
		
		

		#region OIDs MIsc
		/// <summary>
		/// GET REQUEST OIDs
		/// </summary>
		public static string oidCARD_PASSWORD
		{
			get {return @"";}
		}
		public static string oidCARD
		{
			get {return @"";}
		}
		public static string oidPASSWORD
		{
			get {return @"";}
		}
		public static string oidNOT_DEFINED
		{
			get {return @"";}
		}
		#endregion

		
		 
		public static bool IsNumericKey(DeviceConnection.BraveroKey key)
		{
			// Any key other than the six listed counts as numeric.
			switch(key)
			{
					//caso seja umas das teclas especiais: Entrar, Sair, Cancelar
				case DeviceConnection.BraveroKey.ENTER:
				case DeviceConnection.BraveroKey.CANCEL:
				case DeviceConnection.BraveroKey.EXIT:
				case DeviceConnection.BraveroKey.FUNCTION1:
				case DeviceConnection.BraveroKey.FUNCTION2:
				case DeviceConnection.BraveroKey.FUNCTION3:
					return false;
					
			}
			return true;
		}

		
		private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			ResetInfoListen();
			WriteToLCDDefaultMessage();
		}
		
		private void _OnResultKeyboard(object sender,KeyboardInfoEventArgs e)
		{
			// With no subscribers the event is skipped.
			if(this.OnResultKeyboard!=null)
			{
				OnResultKeyboard(sender,e);
			}
		}
		
		public enum AutenticationType
		{
			CARD_PASSWORD=1,
			CARD=2,
			PASSWORD=3,
			NOT_DEFINED=4,
		}
	}
}
