/*
 * Reads the authentication type and the device id from the first two arguments and builds a
 * KeyboardManager over a DeviceConnection. It prints each raised result, shows the default LCD
 * message, then turns each standard-input line into a call on the manager. The loop runs until
 * EXIT or the end of input.
 */
using System;
using BelvoVex;
using DeviceConnections;

namespace Example
{
	//faz o papel do programa que usa a biblioteca: uma tecla por linha do standard input
	//(0-9, ENTER, CANCEL, EXIT, FUNCTION1-3) e CARD para um cartao apresentado ao leitor
	public class Program
	{
		public static void Main(string[] args)
		{
			// Enum.Parse is case-sensitive here and throws if args[0] is not an AutenticationType
			// member name such as PASSWORD or CARD_PASSWORD.
			KeyboardManager.AutenticationType autType=(KeyboardManager.AutenticationType)Enum.Parse(typeof(KeyboardManager.AutenticationType),args[0]);
			KeyboardManager manager=new KeyboardManager(new DeviceConnection(args[1]),autType);
			manager.OnResultKeyboard+=new OnResultKeyboardEventHandler(Manager_OnResultKeyboard);
			manager.WriteToLCDDefaultMessage();

			string line;
			while((line=Console.ReadLine())!=null)
			{
				line=line.Trim();
				DeviceConnection.BraveroKey key;
				if(line=="CARD")
				{
					manager.StartKeysListen();
					manager.StartTimer();
				}
				else if(!Enum.TryParse(line,out key))
				{
					// Enum.TryParse also maps an integer string such as "5" to KEY5; text that is
					// neither a key name nor an integer is skipped.
					continue;
				}
				else if(KeyboardManager.IsNumericKey(key))
				{
					manager.AddKey(key);
					manager.StopTimer();
					// Stopping before starting again makes each digit begin a fresh idle
					// countdown.
					manager.StartTimer();
				}
				else if(key==DeviceConnection.BraveroKey.ENTER)
				{
					manager.EnterCommand();
				}
				else if(key==DeviceConnection.BraveroKey.CANCEL)
				{
					manager.ResetInfoListen();
					manager.WriteToLCDDefaultMessage();
				}
				else if(key==DeviceConnection.BraveroKey.EXIT)
				{
					// EXIT ends the program; FUNCTION1-3 match no branch and are dropped.
					break;
				}
			}
		}

		private static void Manager_OnResultKeyboard(object sender,KeyboardInfoEventArgs e)
		{
			Console.WriteLine("Result: user {0}, password {1}, device {2}",e.UserNumber,e.Password,e.IdDevice);
		}
	}
}
