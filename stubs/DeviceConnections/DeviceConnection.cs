// Stand-in para a ligacao ao terminal Bravero (um dispositivo): nao fala com nenhum terminal,
// apenas guarda o id do dispositivo e escreve no standard output o que o LCD mostraria.
using System;

namespace DeviceConnections
{
	public class DeviceConnection
	{
		private string _idDevice;

		public string IdDevice
		{
			get {return _idDevice;}
		}

		public DeviceConnection(string idDevice)
		{
			this._idDevice=idDevice;
		}

		public void WriteToLCD(int line,int column,string text)
		{
			Console.WriteLine("LCD({0},{1}): {2}",line,column,text);
		}

		//as teclas numericas tem o valor do digito
		public enum BraveroKey
		{
			KEY0=0,
			KEY1=1,
			KEY2=2,
			KEY3=3,
			KEY4=4,
			KEY5=5,
			KEY6=6,
			KEY7=7,
			KEY8=8,
			KEY9=9,
			ENTER=10,
			CANCEL=11,
			EXIT=12,
			FUNCTION1=13,
			FUNCTION2=14,
			FUNCTION3=15,
		}
	}
}
