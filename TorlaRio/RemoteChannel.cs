/*
 * The remote channel through which another program on this machine (the photometer's automatic axis
 * control) picks the output that keyboard input drives. The window's channel is published with .NET
 * Remoting over IPC at ipc://TorlaRio/RemoteChannel; setting Channel there raises the window's
 * handler on the caller's thread.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace TorlaRio
{
	public delegate void RemoteChannelCallBack();

	public enum SelectedOutputs { None, Output1, Output2, Output3, Output4 }

	public enum SelectedDacFocus { Knob0, Knob1, Knob2, Knob3, NumEdt0, NumEdt1, NumEdt2, NumEdt3 }

	public class RemoteChannel : MarshalByRefObject
	{
		private static RemoteChannel _Published;
		private EventHandler _ChannelChanged;
		private SelectedOutputs _Channel;

		public RemoteChannel(EventHandler ChannelChanged)
		{
			_ChannelChanged = ChannelChanged;
			// One IPC channel serves the process; a window created later takes the address over.
			if(_Published == null)
				{ChannelServices.RegisterChannel(new IpcChannel("TorlaRio"), false);}
			else
				{RemotingServices.Disconnect(_Published);}
			RemotingServices.Marshal(this, "RemoteChannel");
			_Published = this;
		}

		public SelectedOutputs Channel
		{
			get { return _Channel; }
			set { _Channel = value; _ChannelChanged(this, EventArgs.Empty); }
		}

		public void RefreshRemote(object sender, EventArgs e)
		{
			_ChannelChanged(sender, e);
		}

		// The published channel lives as long as the process.
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
