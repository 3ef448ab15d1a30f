/*
 * Exercises KeyboardManager against a DeviceConnection that writes its LCD text to Console.Out.
 * The constructor redirects Console.Out into a StringWriter so each test can read what the LCD
 * showed, and Dispose restores the previous writer. NewManager adds every raised result to
 * _results, so each test can check both the screen text and the events. The cases cover two-step
 * password entry, card-then-password entry, the idle timer, the default messages and which keys
 * count as digits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BelvoVex;
using DeviceConnections;
using Xunit;

namespace BelvoVex.Tests
{
	//o stand-in escreve o LCD no Console.Out: todos os testes que o leem ficam nesta classe (nao correm em paralelo)
	public class KeyboardManagerTests : IDisposable
	{
		private TextWriter _oldOut;
		private StringWriter _lcd;
		private List<KeyboardInfoEventArgs> _results;

		/// <summary>
		/// xUnit builds a new instance for every test, so each test starts with an empty LCD
		/// capture and result list.
		/// </summary>
		public KeyboardManagerTests()
		{
			_oldOut=Console.Out;
			_lcd=new StringWriter();
			Console.SetOut(_lcd);
			_results=new List<KeyboardInfoEventArgs>();
		}

		public void Dispose()
		{
			Console.SetOut(_oldOut);
		}

		private KeyboardManager NewManager(KeyboardManager.AutenticationType autType,string idDevice)
		{
			KeyboardManager manager=new KeyboardManager(new DeviceConnection(idDevice),autType);
			manager.OnResultKeyboard+=delegate(object sender,KeyboardInfoEventArgs e) { _results.Add(e); };
			return manager;
		}

		private string Lcd()
		{
			// Normalizes Windows line endings so the expected strings can use \n on any platform.
			return _lcd.ToString().Replace("\r\n","\n");
		}

		[Fact]
		public void PasswordEntryRaisesUserNumberPasswordAndDevice()
		{
			KeyboardManager manager=NewManager(KeyboardManager.AutenticationType.PASSWORD,"T7");
			manager.AddKey(DeviceConnection.BraveroKey.KEY1);
			manager.AddKey(DeviceConnection.BraveroKey.KEY2);
			manager.EnterCommand();
			// The first ENTER takes 12 as the user number and raises nothing; the second ENTER
			// completes the password and raises the result.
			Assert.Empty(_results);
			manager.AddKey(DeviceConnection.BraveroKey.KEY3);
			manager.AddKey(DeviceConnection.BraveroKey.KEY4);
			manager.EnterCommand();

			KeyboardInfoEventArgs result=Assert.Single(_results);
			Assert.Equal(12,result.UserNumber);
			Assert.Equal("34",result.Password);
			Assert.Equal("T7",result.IdDevice);
			Assert.Contains("LCD(0,0): Nr Utilizador:      12\n",Lcd());
			Assert.Contains("LCD(0,0): Introduza Password: **\n",Lcd());
			// The password appears only as asterisks, one per digit, so its digits never reach the
			// LCD.
			Assert.DoesNotContain("34",Lcd());
		}

		[Fact]
		public void CardPasswordEntryListensOnlyAfterCard()
		{
			KeyboardManager manager=NewManager(KeyboardManager.AutenticationType.CARD_PASSWORD,"T2");
			manager.AddKey(DeviceConnection.BraveroKey.KEY5);
			// In CARD_PASSWORD mode a key pressed before StartKeysListen is ignored and writes
			// nothing.
			Assert.Equal("",Lcd());
			manager.StartKeysListen();
			manager.AddKey(DeviceConnection.BraveroKey.KEY5);
			manager.AddKey(DeviceConnection.BraveroKey.KEY6);
			manager.EnterCommand();

			KeyboardInfoEventArgs result=Assert.Single(_results);
			// No user number is typed in this mode, so the result carries -1.
			Assert.Equal(-1,result.UserNumber);
			Assert.Equal("56",result.Password);
			Assert.Equal("T2",result.IdDevice);
			Assert.False(manager.IsListen);
		}

		[Fact]
		public void IdleTimerClearsEntryAndShowsDefaultMessage()
		{
			KeyboardManager manager=NewManager(KeyboardManager.AutenticationType.PASSWORD,"T7");
			manager.AddKey(DeviceConnection.BraveroKey.KEY1);
			manager.StartTimer();
			Stopwatch watch=Stopwatch.StartNew();
			// Polls for up to 30 seconds rather than sleeping a fixed time, so a slow machine does
			// not fail the test.
			while(!Lcd().Contains("Introduza Utilizador") && watch.Elapsed.TotalSeconds<30)
			{
				Thread.Sleep(50);
			}

			Assert.EndsWith("LCD(0,0): Introduza Utilizador\n",Lcd());
			// The lower bound checks that the entry was cleared by the timer and not straight
			// away.
			Assert.True(watch.Elapsed.TotalMilliseconds>=4900);
			Assert.Empty(manager.CurrentInfo);
		}

		[Fact]
		public void DefaultMessageAndTypesWithoutKeypadEntry()
		{
			KeyboardManager card=NewManager(KeyboardManager.AutenticationType.CARD,"T1");
			card.WriteToLCDDefaultMessage();
			card.StartKeysListen();
			card.AddKey(DeviceConnection.BraveroKey.KEY1);
			card.EnterCommand();
			NewManager(KeyboardManager.AutenticationType.PASSWORD,"T1").WriteToLCDDefaultMessage();

			// CARD mode shows its default message but ignores digits and ENTER even while
			// listening, so only the two default messages appear and no result is raised.
			Assert.Equal("LCD(0,0): Apresente Cartao\nLCD(0,0): Introduza Utilizador\n",Lcd());
			Assert.Empty(_results);
		}

		[Fact]
		public void OnlyDigitsAreNumericKeys()
		{
			Assert.True(KeyboardManager.IsNumericKey(DeviceConnection.BraveroKey.KEY0));
			Assert.False(KeyboardManager.IsNumericKey(DeviceConnection.BraveroKey.ENTER));
			Assert.False(KeyboardManager.IsNumericKey(DeviceConnection.BraveroKey.CANCEL));
			Assert.False(KeyboardManager.IsNumericKey(DeviceConnection.BraveroKey.EXIT));
			Assert.False(KeyboardManager.IsNumericKey(DeviceConnection.BraveroKey.FUNCTION1));
			Assert.False(KeyboardManager.IsNumericKey(DeviceConnection.BraveroKey.FUNCTION2));
			Assert.False(KeyboardManager.IsNumericKey(DeviceConnection.BraveroKey.FUNCTION3));
		}

		[Fact]
		public void EnterWithNothingTypedRaisesNothing()
		{
			KeyboardManager manager=NewManager(KeyboardManager.AutenticationType.PASSWORD,"T7");
			manager.EnterCommand();

			Assert.Empty(_results);
			// With nothing typed, ENTER neither raises a result nor writes to the LCD.
			Assert.Equal("",Lcd());
		}
	}
}
