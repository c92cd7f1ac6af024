/*
 * Runs a TCP client connection for the MessageData protocol. SockConnect connects synchronously,
 * and SockAsyncConnect connects asynchronously. When ConnectTimeOut is set, a timer thread races
 * AsyncConnect through an Interlocked exchange on finishState, so only the first of them reports
 * the outcome; either way, ConnectFinish is raised with the Connected state. Once connected,
 * AsyncRead starts a chain of BeginRead callbacks that append each received chunk to the circular
 * queue MessageBuff, and the owner polls pre_Decode to take complete messages out of it.
 * SendMessage numbers, checks and serializes a MessageData and writes it synchronously, while
 * CheckSockState, when polled, turns a dropped connection into a close.
 */
using UnityEngine;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System;
using System.Threading;

public class clientSocket : TcpClient
{
	public string Address;
	/// <summary>
	/// Value is in milliseconds; the timeout thread is started only when it is above 0.
	/// </summary>
	public static int ConnectTimeOut = 0;//等待服务器连接的时间为 0 则一直等待
	public int Port;
	public int Count;
	public StateObject StateObj;
	public NetworkStream NetStream;
	public int MyIndex;
	/// <summary>
	/// Stays 0 while a connect is pending and is set to 1 by whichever of CheckTime and
	/// AsyncConnect wins the CompareExchange; the loser only cleans up.
	/// </summary>
	public int finishState;
	public int totalBytesRead;
	public int totalBytesWrite;
	int DateArrivaCount;
	/// <summary>
	/// Sequence number stamped into each outgoing header; it is reset to 0 on every connect attempt
	/// and wrapped by SendMessage.
	/// </summary>
	ushort MsgSendOrder;
	/// <summary>
	/// Shared between read_callback, which appends raw bytes, and pre_Decode, which removes whole
	/// messages.
	/// </summary>
	cirularqueue MessageBuff = new cirularqueue(StateObject.BUFFER_SIZE * 1024);//循环队列物理存储长度为2M
	
	//处理完数据事件
	public event DataArrivaledHandle DataArrivaled;
	public delegate void DataArrivaledHandle(clientSocket socket,MessageData msg);

	public event ConnectedHandle ConnectFinish;
	public delegate void ConnectedHandle(clientSocket socket,bool Connected);

	public event LogHandle SocketLog;
	public delegate void LogHandle(clientSocket socket,string log);

	public event CloseHandle SocketClose;
	public delegate void CloseHandle(clientSocket socket);

	public event SocketErrorHandle SocketError;
	public delegate void SocketErrorHandle(clientSocket socket,string Error);

	public delegate void CallBack_Socket_ConnectResult(clientSocket socket,bool isConnect);

	public clientSocket(string address, int port,int Index)
	{
		this.Address = address;
		this.Port = port;
		this.MyIndex = Index;
		// TcpClient.SendTimeout is in milliseconds, so a blocking write in SendDate that takes
		// longer than 60 ms throws.
		SendTimeout =  60;
		SendBufferSize = 2048;
		ReceiveBufferSize = 5120;
		NoDelay = true;
	}

	void onDataArr(clientSocket socket,MessageData msg){
		if(DataArrivaled!=null){
			DataArrivaled(socket,msg);
		}
	}
	void onLog(clientSocket socket,string log){
		if(SocketLog!=null){
			SocketLog(socket,log);
		}
	}

	void onClose(clientSocket socket){
		if(SocketClose!=null){
			SocketClose(socket);
		}
	}

	void onSocketError(clientSocket socket,string Error){
		if(SocketError!=null){
			SocketError(socket,Error);
		}
	}

	void onConnected(clientSocket socket){
		if(ConnectFinish!=null){
			ConnectFinish(socket,Connected);
		}
	}


	public static string GetIPv6(string mHost, string mPort)
	{
		// The host is always tagged "ipv4" and the port is unused, so getIPType keeps
		// AddressFamily.InterNetwork and the original address.
		return mHost+"&&"+"ipv4";
	}

	void getIPType(string serverIp, string serverPorts, out string newServerIp, out AddressFamily mIPType)
	{

			mIPType = AddressFamily.InterNetwork;
			newServerIp = serverIp;
			try
			{
				// Only a second part equal to "ipv6" switches to the IPv6 family and the host
				// part; anything else, or an exception, keeps the defaults set above.
				string[] strs = GetIPv6(serverIp, serverPorts).Split(new string[] { "&&" }, StringSplitOptions.None);
				if (strs != null && strs.Length >= 2)
				{
					string ipType = strs[1];
					if (ipType == "ipv6")
					{
						newServerIp = strs[0];
						mIPType = AddressFamily.InterNetworkV6;
					}
				}
			}
			catch (System.Exception ex)
			{
				UnityEngine.Debug.LogError(ex.Message);
			}

	}
	
	public void SockConnect()
	{
		string newServerIp = "";
		AddressFamily mIPType = AddressFamily.InterNetwork; 
		string ServerPort = this.Port.ToString();
		getIPType(this.Address, ServerPort, out newServerIp, out mIPType);
		Debug.Log("Socket AddressFamily :" + mIPType.ToString()+"newServerIp:"+newServerIp+"address="+Address);
		// Whenever the address is non-empty, the underlying Socket is replaced by a new one of the
		// chosen family before connecting.
		if (!string.IsNullOrEmpty(newServerIp))
		{
			this.Address = newServerIp;
			this.Client = new Socket(mIPType, SocketType.Stream, ProtocolType.Tcp);
		}


		try
		{
			
			IPAddress ip = null;
			try {
				// A failed parse leaves ip null, which routes the address to the host-name
				// overload of Connect, where DNS resolution happens.
				ip = IPAddress.Parse(Address);

			} catch (Exception) {
				

			}
			MsgSendOrder = 0;

			if (ip != null)
			{ //IP格式  
				this.Connect(ip, Port);  
			}
			else
			{//域名  
 				
				this.Connect(this.Address, this.Port);  
			} 
		
			
			if(Connected)
			{
				NetStream = GetStream();
				AsyncRead(this);
			}
			// Fires whether or not the connection succeeded; listeners get the result from the
			// Connected flag passed along.
			onConnected(this);
		}
		catch (SocketException e)
		{
			onSocketError(this,e.Message);
			onConnected(this);
		}
	}

	void CheckConnectTime(IAsyncResult Result){

		ParameterizedThreadStart Pts = new ParameterizedThreadStart(CheckTime); 
		Thread thread =    new Thread(Pts);
		thread.Start(Result);

	}
	
	/// <summary>
	/// Runs on its own thread and sleeps ConnectTimeOut ms. If the socket is then still unconnected
	/// and finishState is still 0, it reports failure and closes the socket, ending the pending
	/// connect so that AsyncConnect finds finishState at 1.
	/// </summary>
	void CheckTime(object obj){
		IAsyncResult Result = (IAsyncResult)obj;
		clientSocket Socket = (clientSocket)Result.AsyncState;
		Thread.Sleep(ConnectTimeOut);
		if(Socket!=null){
			if(!Socket.Connected){
				if(Interlocked.CompareExchange(ref Socket.finishState, 1, 0) == 0){
					onConnected(Socket);
					Socket.Close();	//关闭即取消还没完成的连接, 连接回调随即到来
					try { Socket.EndConnect(Result); } catch (Exception) { }
				}
				

			}
		
		}
	}

	public  IAsyncResult SockAsyncConnect()
	{
		string newServerIp = "";
		AddressFamily mIPType = AddressFamily.InterNetwork; 
		string ServerPort = this.Port.ToString();
		getIPType(this.Address, ServerPort, out newServerIp, out mIPType);
		Debug.Log("Socket AddressFamily :" + mIPType.ToString()+"newServerIp:"+newServerIp+"address="+Address);
		if (!string.IsNullOrEmpty(newServerIp))
		{
			this.Address = newServerIp;
			this.Client = new Socket(mIPType, SocketType.Stream, ProtocolType.Tcp);
		}


		IAsyncResult Result = null;
		try
		{
			IPAddress ip = null;
			try {
				ip = IPAddress.Parse(Address);

			} catch (Exception) {
				
				
			}

			MsgSendOrder = 0;
			if (ip != null)
			{ //IP格式  

				Result = this.BeginConnect (ip, Port, new AsyncCallback(AsyncConnect), this); 

			}
			else
			{//域名  

				Result = this.BeginConnect (Address, Port, new AsyncCallback(AsyncConnect), this);  
			} 


			if(ConnectTimeOut>0){
		
				CheckConnectTime(Result);

			}
			
			
		}
		catch (SocketException e)
		{
			onSocketError(this,e.Message);
			onConnected(this);
		}
		return Result;
	}

	private  void AsyncConnect(IAsyncResult ias)
	{
		clientSocket m_sock = (clientSocket)ias.AsyncState;
		// A result of 1 means CheckTime already reported the timeout, so this call only completes
		// and closes the attempt.
		if(Interlocked.CompareExchange(ref m_sock.finishState, 1, 0) == 1){	//超时线程已处理过
			try { m_sock.EndConnect(ias); } catch (Exception) { }
			m_sock.Close();
			return ;
		}
		try
		{
			m_sock.EndConnect(ias);
			if(m_sock.Connected)
			{
				m_sock.NetStream = m_sock.GetStream();
				m_sock.AsyncRead(this);
			}
			onConnected(m_sock);

		}
		catch(Exception e)
		{
			onSocketError(this,e.Message);
			onConnected(m_sock);
		}


	}

	/// <summary>
	/// 多线程读取数据
	/// </summary>
	public void AsyncRead(clientSocket client)
	{
		try
		{
			// Each AsyncRead call creates a new StateObject, and read_callback reuses it for the
			// whole chain of reads.
			StateObj = new StateObject(); //at each read
	        StateObject state = StateObj;
	        state.workSocket = this;//保存客户端TcpClient对象
			NetworkStream stream = GetStream(); //每次读都做一次数据流的获取
			if(stream.CanRead){
				try
				{
					stream.BeginRead(state.buffer, 0, StateObject.BUFFER_SIZE, new AsyncCallback(read_callback), state);  
				}
				catch(SocketException e)
				{
					onSocketError(this,e.Message+ "  SocketErrorCode="+e.SocketErrorCode+"   NativeErrorCode"+ e.NativeErrorCode+"  ErrorCode"+e.ErrorCode);
				}
			}else {
				onSocketError(this,"stream.CanRead is false ");
			}

		}
		catch(SocketException e) //有时会被socket关闭
		{
			onSocketError(this,e.Message+ "  SocketErrorCode="+e.SocketErrorCode+"   NativeErrorCode"+ e.NativeErrorCode+"  ErrorCode"+e.ErrorCode);
		}
	}

	private void read_callback(IAsyncResult ar)
	{
		StateObject state = (StateObject)ar.AsyncState; //获得该线程返回的StateObj
		NetworkStream stream = NetStream;
		// DisConnect sets workSocket to null, so a read that completes after a disconnect ends the
		// chain instead of issuing another BeginRead.
		if (state.workSocket == null || !state.workSocket.Connected) {
			try {
				stream.EndRead (ar);
				return;
			} catch (Exception) {
				return;
			}
			
		}
		try
		{
			int bytesRead = stream.EndRead(ar);
			if (bytesRead > 0)
			{   
				state.totalBytesRead += bytesRead;
				DateArrivaCount++;
				int pos_len = MessageBuff.Add2Queue(state.buffer,0,bytesRead);
				// The next read reuses the same state buffer and is issued only after the chunk
				// has been handed to MessageBuff.
				stream.BeginRead(state.buffer, 0,StateObject.BUFFER_SIZE, new AsyncCallback(read_callback), state);
            }
			else //if （bytesRead == 0） 在tcp中该事件是当连接的socket发 送了一个null event到读取另一端的tcp上时触发的， 就是socket被关闭了。
			{ 
				// A zero-byte read means the peer closed the connection, so the socket is torn
				// down.
				onSocketError (this, "connect is disconnect read="+bytesRead);
				DisConnect();
			}
		}
		catch(Exception e)
		{
			onSocketError(this,e.Message);
		}

	}

	public void  DisConnect()
	{
		// The stream is closed first, SocketClose is raised, and then the client is closed and
		// disposed; clearing StateObj.workSocket lets a pending read_callback stop.
		if (NetStream != null)
		{
			NetStream.Close();
			NetStream.Dispose();
			NetStream = null;
		}
		onClose(this);
		this.Close();
		this.Dispose(true);
		if (StateObj != null)
		{
			StateObj.workSocket = null;
			StateObj = null;
		}


	}

	int SendDate(byte[] c){
		// Requires a connection set up through AsyncRead, since StateObj and NetStream are
		// assigned only on that path.
		StateObj.totalBytesWrite += c.Length;
		NetStream.Write(c, 0, c.Length);
		return 0;

	}



	public void SendMessage(MessageData msg){
		// Enforces the same 1024-byte body limit that MessageData.CheckMessageHead applies to
		// received headers.
		if(msg.MessageSize > 1024){
			onSocketError (this," the messageSize is to big  [1024]");
			return;
		}

		msg.MessageOrder = MsgSendOrder;
		MsgSendOrder ++;
		// Order numbers run from 0 to 29999 and then restart at 0.
		if(MsgSendOrder == 30000){
			MsgSendOrder = 0;
		}
		// Must come after the order stamp, because the check byte mixes in MessageOrder.
		msg.EncryptMsg (msg);
		// The packet is header plus body: a 6-byte body gives a 26-byte array, with the header at
		// 0–19 and the body at 20–25.
		byte[] MsgData = new byte[MessageData.MessageHeadSize + msg.MessageSize];
		// When not connected, the message is dropped without notice, even though its order number
		// has already been used.
		if(!Connected){
			return;
		}
		msg.MessageHead2Byte(MsgData);
		Array.Copy(msg.MessageValue,0,MsgData,MessageData.MessageHeadSize,msg.MessageSize);
		SendDate(MsgData);
	}


	/// <summary>
	/// Pres the decode.
	/// </summary>
	/// <returns>The decode.</returns>
	public MessageData pre_Decode()
	{
		MessageData re = new MessageData();
		byte[] HeadBuff = new byte[MessageData.MessageHeadSize];
		// Peeks at the header without removing it, so an incomplete body stays queued for the next
		// call; for example, a header declaring 10 body bytes needs 30 buffered bytes.
		if (MessageBuff.PreGetQueueDate(HeadBuff, MessageData.MessageHeadSize))
		{
			if (re.byte2MessageHead(HeadBuff))
			{
				if (MessageBuff.GetUseDateNum() >=  (re.MessageSize+ MessageData.MessageHeadSize))
				{	
					// The header is read again here only to remove it from the queue, while the
					// parsed copy in re is kept; ReadIndex is still 0, so reads start at the body.
					MessageBuff.GetQueueDate(HeadBuff, MessageData.MessageHeadSize);
					re.MessageValue = new byte[re.MessageSize];
					MessageBuff.GetQueueDate(re.MessageValue, re.MessageSize);    //将数据从缓冲区中读出，并且从缓冲区中移除
					return re;
				}
			}

		}
		return null;
	}
	bool bSockState = false;

    /// <summary>
    /// Meant to be polled: bSockState holds the last seen Connected value, and a change from
    /// connected to disconnected raises SocketClose and calls DisConnect.
    /// </summary>
    public void CheckSockState()
    {
		if (bSockState)
		{
			if(Client == null || !Connected)
			{
				onClose(this);
				DisConnect();
			}
		}
		if (Client != null)
		{
			bSockState = Connected;
		}
		else
		{
			bSockState = false;
		}
    }
}

public class StateObject
{
	/// <summary>
	/// Sets both the length of each new per-read buffer and the count passed to every BeginRead.
	/// </summary>
	public static int BUFFER_SIZE = 2048;
	public clientSocket workSocket = null;
	public int totalBytesRead;
	public int totalBytesWrite;
	public byte[] buffer = new byte[BUFFER_SIZE];
}
