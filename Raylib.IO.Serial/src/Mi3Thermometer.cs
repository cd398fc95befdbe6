/*
 * Drives a device and its attached heads over a serial port or TCP, using one socket object chosen
 * when the object is built. Each public member sends one text command through SendCmd. SendCmd
 * frames the command with an optional three-digit address and the EOL, sends it up to RetryCount
 * times and waits until the shared receive status leaves Waiting. Incoming characters collect in a
 * ring buffer, and CheckAnswerFrame turns each complete line into a parsed answer, an error or a
 * burst. It stores values in the shared parameter object and sets that status, and getters then
 * return the stored values. A timeout raised for one command goes back to the interface default
 * once that command ends.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Raylib.IO;
using Raylib.IO.Serial;

public class Mi3Thermometer : System.ComponentModel.Component
{
    /// <summary>
    /// Default answer wait in milliseconds on the serial port. SendCmdWithEvent and
    /// SendCmdWithoutEvent restore timeoutTime to it after every serial command, and it is also the
    /// starting value on both interfaces.
    /// </summary>
    public const int defMiTimeoutTime = 4000;
    /// <summary>
    /// Answer wait in milliseconds restored after each command on the Ethernet interface; 300000 ms
    /// is five minutes. TCPTimeoutTime can change the value actually used, which is held in
    /// TCPMiTimeoutTime.
    /// </summary>
    private const int defTCPMiTimeoutTime = 300000;
    /// <summary>
    /// Default number of send attempts per command, counting the first one, so a silent device is
    /// asked three times before the command fails.
    /// </summary>
    private const int defRetryCount = 3;

    /// <summary>
    /// Form whose thread runs the answer, temperature and ADC notifications through Invoke.
    /// ProcessCmdAnswer skips the notification when this is null, but the ADC and temperature burst
    /// handlers invoke on it directly, so it has to be set before such bursts arrive.
    /// </summary>
    public System.Windows.Forms.Form owner; 

    /// <summary>
    /// One log shared with the parameter object and both sockets; every sent line, received line
    /// and failure outcome is written to it.
    /// </summary>
    private LogFile lf; 
	
	/// <summary>
	/// Serial settings that PortName, BaudRate, the Open setter and OpenWithScanBaudrate join into
	/// the "port,baud" connect string of the serial socket.
	/// </summary>
	private string              portName = "COM1";
	private int					baudRate = 9600;
    // Variables connected to the communication over IP 
    private string              _IpAddress = "192.168.42.130";
    /// <summary>
    /// Kept only locally; the DeviceMACAddress setter sends a MAC address to the device and then
    /// stores the text given here.
    /// </summary>
    private string              _MACAddress = "00.1D.8D.10:FF:FF";
    private string              _NetMask = "255.255.255.0";    
    /// <summary>
    /// Joined with _IpAddress into the "address port" connect string of the TCP socket; the
    /// constructor, IPAddress and Port build that string.
    /// </summary>
    private string              _IpPort = "6363";
    private string              _ProfinetName = "commbox";
    private string              _GWAddress = "192.168.42.1";
    /// <summary>
    /// Local DHCP flag, set by DHCPState and by the DeviceDHCPState setter after its write
    /// succeeds.
    /// </summary>
    private int                 _DHCPState;

    /// <summary>
    /// Multidrop address. Above 0 it is sent as a three-digit prefix, and received lines with a
    /// different prefix are dropped. At 0 commands go out without a prefix, and -1 sends the prefix
    /// 000 while waiting for no answer.
    /// </summary>
    private int                 address;
	/// <summary>
	/// Answer wait in milliseconds for the current command. Many methods raise or lower it just
	/// before their command, and both send methods reset it to the interface default when the
	/// command ends.
	/// </summary>
	private int					timeoutTime = defMiTimeoutTime;
	/// <summary>
	/// Total attempts per command, counting the first. Zero or less makes both send methods skip
	/// sending entirely.
	/// </summary>
	private int                 retryCount = defRetryCount;
	/// <summary>
	/// When false, an error reply stops further attempts at once; when true an error reply is
	/// retried like a timeout until attempts run out.
	/// </summary>
	private bool				retryOnError = true;

    /// <summary>
    /// Reused buffer for the outgoing line; Send empties it before building each command.
    /// </summary>
    private StringBuilder       TxStr = new StringBuilder (256);
    /// <summary>
    /// Received line being assembled. CheckAnswerFrame appends to it across calls until a line feed
    /// arrives, and each handler empties it after use. Send also empties it, so a partial line left
    /// from an earlier exchange is thrown away.
    /// </summary>
    private StringBuilder       Frame = new StringBuilder (512);
    /// <summary>
    /// Both sockets live as long as this object and both feed the same receive handler; miSocket
    /// points at the one that carries all traffic, picked in the constructor.
    /// </summary>
    MiComSocket                 comSocket;
    MI3IpSocket                 IPSocket;
    ImiSocket                   miSocket;
    /// <summary>
    /// Timeout restored after every Ethernet command; starts at defTCPMiTimeoutTime and is changed
    /// only through TCPTimeoutTime.
    /// </summary>
    int                         TCPMiTimeoutTime = defTCPMiTimeoutTime;

    /// <summary>
    /// Characters not yet moved into Frame, with room for 8192. It is filled by the DataReceived
    /// handler in event mode or by the polling path, and SendCmd empties it before each command so
    /// stale bytes are not parsed as the new reply.
    /// </summary>
    private MiRingBuffer        rxBuff = new MiRingBuffer(8192);
    /// <summary>
    /// Parses answer text and holds the last values read from the box and the heads. Getters return
    /// from it after their command has completed, so a getter's result is only as fresh as the last
    /// parsed reply.
    /// </summary>
    private MiParameter         parms = new MiParameter();
    /// <summary>
    /// Shared between the waiting loops in the send methods, which set Waiting and Timeout, and the
    /// frame handlers, which set Ready, Error, AnswerError or CmdNotImplemented. The waiting loop
    /// ends as soon as a handler changes it.
    /// </summary>
    private RecStatus           recStatus;
    /// <summary>
    /// While true, the next '!' line goes to the burst-string parser instead of the command
    /// matcher. GetBurstStringContents sets it; ProcessBurstStringContents, GetRatio, GetBottom and
    /// GetTop clear it.
    /// </summary>
    private bool                burstStringContentsPending;
    /// <summary>
    /// Last '!' line, address removed, handed to NewAnswer subscribers.
    /// </summary>
    private string              answerString;
    /// <summary>
    /// Text an answer must contain to count as the reply to the current command. SendCmd derives it
    /// from the command string, so whatever a caller assigns just before calling SendCmd is
    /// replaced.
    /// </summary>
    private string              cmdLetter;
    /// <summary>
    /// When true, GetTobj, GetTint, GetPower and GetNPower query without a head address.
    /// </summary>
    private bool                standAlone;
    /// <summary>
    /// Chooses polling (true) or waiting for DataReceived (false) each time SendCmd runs.
    /// </summary>
    private bool                receiveWithoutEvent;
    /// <summary>
    /// Read only by a handful of members; most commands are sent whatever its value.
    /// </summary>
    private bool                enabled = true;
    /// <summary>
    /// Line ending that Send appends to every command; EOL can change it.
    /// </summary>
    private string              eol = "\r\n";
    private bool                isShowMsgBoxExceptions = true;
    private bool                isDisableNagle;

    /// <summary>
    /// Fixed in the constructor. It decides which socket is used and which default timeout every
    /// command restores.
    /// </summary>
    private MI3InterfaceKind	_InterfaceKind;

	/// <summary>
	/// Background loop that parses whatever sits in rxBuff; the constructor creates it with
	/// cancellation enabled.
	/// </summary>
	private BackgroundWorker    burstReceiveWorker;
	
	public enum MI3InterfaceKind
	{			
		SerialPort = 0,
		Ethernet = 1,			
	} 
	
	/// <summary>
	/// Receive state of the current command.
	/// </summary>
	private enum RecStatus
    {
        Waiting,
        Ready,
        /// <summary>
        /// Set by the waiting loop in SendCmdWithEvent or by a read timeout in polling mode; if the
        /// last attempt ends here, MiTimeoutException is thrown.
        /// </summary>
        Timeout,
        /// <summary>
        /// Set by a reply line starting with '*'; becomes MiErrorException.
        /// </summary>
        Error,
        /// <summary>
        /// Set when parms.ProcessAnswer throws MiAnswerErrorException; becomes the same exception
        /// for the caller.
        /// </summary>
        AnswerError,
        /// <summary>
        /// Set when parms.ProcessAnswer returns false; becomes MiCmdNotImplementedException.
        /// </summary>
        CmdNotImplemented,
	}

	private enum MiBurstProcessState
	{
		Idle,
		WaitForParameterChar,
		WaitForData,
		WaitForCrLf
	}

    /// <summary>
    /// Logs to Mi_Log.txt in the executable's folder and talks over the serial port.
    /// </summary>
    public Mi3Thermometer() : this (Path.GetDirectoryName(Application.ExecutablePath) + "\\Mi_Log.txt", MI3InterfaceKind.SerialPort)
    {}
    
    /// <summary>
    /// Uses the given log file and the serial port.
    /// </summary>
    public Mi3Thermometer(string aLogFilename) : this(aLogFilename, MI3InterfaceKind.SerialPort)
    {}

    /// <summary>
    /// Creates both sockets and subscribes the same receive handler to each, but only the one
    /// matching interfaceKind becomes miSocket; any value other than Ethernet selects the serial
    /// socket. No connection is opened here; the Open setter or OpenWithScanBaudrate does that.
    /// </summary>
    public Mi3Thermometer(string aLogFilename, MI3InterfaceKind interfaceKind)
    {
        // An empty name selects the LogFile default constructor instead of a named file.
        if (aLogFilename == "")
        {
            lf = new LogFile();
        }
        else
        {
            lf = new LogFile(aLogFilename);                
        }            
        // Logging is switched on for every instance; LF gives callers access to change it.
        lf.Enabled = true;
        parms.lf = lf;

        comSocket = new MiComSocket();
        IPSocket = new MI3IpSocket();
        comSocket.lf = lf;
        IPSocket.lf = lf;
        // The TCP socket takes address and port separated by one space; the IPAddress and Port
        // setters rebuild this string when either changes.
        IPSocket.ConnectStr = _IpAddress + " " + _IpPort;
        comSocket.DataReceived += new MiStringEventHandler(miSocket_DataReceived);
        IPSocket.DataReceived += new MiStringEventHandler(miSocket_DataReceived);
        
        _InterfaceKind = interfaceKind;
        switch (interfaceKind)
        {                   
            case MI3InterfaceKind.Ethernet:
                miSocket = IPSocket;
                break;

            default:
                miSocket = comSocket;
                break;
        }

        // The worker's loop ends only when cancellation is requested, so it has to be cancelled to
        // stop.
        burstReceiveWorker = new BackgroundWorker();
        burstReceiveWorker.DoWork += new DoWorkEventHandler(burstReceiveWorker_DoWork);
        burstReceiveWorker.WorkerSupportsCancellation = true;
    }

	/// <summary>
	/// Closes the active connection when the object is collected, then releases the component's
	/// resources.
	/// </summary>
	~Mi3Thermometer()
	{
		miSocket.CloseConnection();
		Dispose (false);
	}

    /// <summary>
    /// Each received character is appended and CheckAnswerFrame runs at once, so a line is
    /// dispatched the moment its line feed arrives. Any characters after it stay in rxBuff for the
    /// next line. Status changes made here end the waiting loop in SendCmdWithEvent.
    /// </summary>
    private void miSocket_DataReceived(object sender, MiStringEventArgs e)
    {
		int i;
		
		for (i = 0; i < e.Text.Length; ++i)
		{
			rxBuff.Add (e.Text[i]);
			CheckAnswerFrame();
		}			
	}
	
	/// <summary>
	/// Polls rxBuff without pausing until cancellation is requested, parsing whatever characters
	/// are there.
	/// </summary>
	private void burstReceiveWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		while (!burstReceiveWorker.CancellationPending)
		{
			while (rxBuff.Count > 0)
			{
				CheckAnswerFrame();
			}
		}			
	}

	/// <summary>
	/// handles a burst result for ADC-Values 
	/// </summary>
	private void HandleAdcBurst()
	{	
        // Strips one leading character; ProcessAdcBurstAnswer has already removed the '!', so this
        // drops the '~'. Example: the line "!~1234 5678" leaves "1234 5678", which splits into
        // adc[0] = 1234 and adc[1] = 5678.
        Frame.Remove(0, 1);

        //get the list of both ADC head-values from the given burststring
        string[] adcHead;
        string adcString = Frame.ToString();
        adcHead = adcString.Split(' ');

        // With fewer than two space-separated fields the stored values stay as they were, but
        // NewAdc is still raised below.
        if (adcHead.Length > 1)
        {
            parms.box.adc[0] = Convert.ToInt32(adcHead[0]);
            parms.box.adc[1] = Convert.ToInt32(adcHead[1]);
        }

        // Invoke runs OnNewAdc on the owner form's thread and blocks until it returns.
        owner.Invoke(new EventHandler(OnNewAdc));
        Frame.Length = 0; 
	}
	
	/// <summary>
	/// Processes the answer of the burststring.
	/// </summary>
	private void ProcessBurstStringContents()
	{
		// The temperature-burst parser drops the leading '!' itself, as it drops the '~' of a
		// burst line. Completing the command and clearing the flag send later '!' lines to
		// ProcessCmdAnswer again.
		parms.ProcessTempBurst(Frame.ToString());
        Frame.Length = 0;
		recStatus = RecStatus.Ready;
        burstStringContentsPending = false;
    }		
	
    /// <summary>
    /// Processes an answer.
    /// </summary>
    private void ProcessCmdAnswer()
	{
		try
		{
			// The whole line, address removed but '!' kept, goes to NewAnswer subscribers before
			// it is checked against the command, so they also see lines that are not the awaited
			// reply.
			answerString = Frame.ToString();
            if (owner != null)
            {
                owner.Invoke(new EventHandler(OnNewAnswer));
            }

            // Drops the '!'. The rest must contain cmdLetter somewhere; for example cmdLetter "1T"
            // matches any remainder that contains "1T". A line without it is logged and dropped
            // with recStatus left at Waiting, so the sender waits on for the right line or its
            // timeout.
            Frame.Remove (0, 1);
			if (Frame.ToString().IndexOf(cmdLetter) < 0)
			{
                lf.Log(String.Format("Error Wrong Answer cmd:{0} Frame:{1}", cmdLetter, Frame.ToString()));
				Frame.Length = 0;
				return;
			}
			
			try
			{
				// ProcessAnswer stores the values in parms. A false result means it did not handle
				// this command, which ends the wait as CmdNotImplemented.
				if (parms.ProcessAnswer(Frame.ToString()))
				{
					Frame.Length = 0;
					recStatus = RecStatus.Ready;
                }
                else
                {
                    recStatus = RecStatus.CmdNotImplemented;
                    Frame.Length = 0;
                }
			}
			catch (MiAnswerErrorException)
			{
				Frame.Length = 0;
				recStatus = RecStatus.AnswerError;
			}
		}
		catch (ObjectDisposedException)
		{}
	}

    /// <summary>
    /// Processes the answer of the ADC burst
    /// </summary>
    private void ProcessAdcBurstAnswer()
	{			
        // Removes the '!' so that HandleAdcBurst's own removal drops the '~', then marks the
        // pending command done.
        Frame.Remove(0, 1);
        HandleAdcBurst();
        recStatus = RecStatus.Ready;
	}
	
	/// <summary>
	/// Processes the ADC burst.
	/// </summary>
	private void ProcessAdcBurst()
	{
		HandleAdcBurst();
	}
    
	/// <summary>
    /// Processes an error.
	/// </summary>
    private void ProcessErrorAnswer()
    {
        // A line starting with '*' is the device's error reply. Error ends the current wait and,
        // when RetryOnError is false, ends the remaining attempts too.
        Frame.Length = 0;
        recStatus = RecStatus.Error;
    }

    /// <summary>
    /// Processes the temperature burst
    /// </summary>
    private void ProcessTempBurst()
    {
        // Temperature bursts are parsed with their leading 'T' or '~' still in place. They leave
        // recStatus alone, so they can arrive between a command and its answer without ending the
        // wait.
        parms.ProcessTempBurst(Frame.ToString());
        Frame.Length = 0;
        owner.Invoke(new EventHandler(OnNewTemp));
    }

    private void CheckAnswerFrame()
    {
		// Starts as '\0' so the loop runs. The loop stops after a line feed, leaving later
		// characters in rxBuff, or when the buffer runs empty, leaving a partial line in Frame for
		// the next call. Carriage returns and line feeds are never stored.
		char c = '\0';

		while (rxBuff.Count > 0 && c != '\n')
		{
			c = rxBuff.GetChar();
            
			if (c != '\r' && c != '\n')
			    {
					Frame.Append(c);
				}			

        }
        
		// Only a completed, non-empty line is handled; a bare line ending does nothing.
		if (c == '\n' && Frame.Length > 0)
		{
			// The count of characters still waiting in rxBuff is logged after the line.
			lf.Log("Rx: " + Frame.ToString() + " " + rxBuff.Count.ToString());

			// A first character from '0' to '2' marks a three-digit address prefix. Example:
			// "005!..." gives frameAddress 5 and leaves "!...". With address 5 the line is
			// processed; with any other address it is dropped.
			if (Frame[0] > '/' && Frame[0] < '3')
			{
				int frameAddress = Convert.ToInt32(Frame.ToString().Substring(0, 3));
				Frame.Remove(0, 3);
				// A line for another address is dropped unprocessed, so a waiting command keeps
				// waiting for its own answer or its timeout.
				if (frameAddress != address)
				{
					Frame.Length = 0;
					return;
				}
			}

		    // Dispatch by the first remaining character. '!' marks answers, with "!~" being an ADC
		    // burst answer; '*' marks errors; 'T' and '~' mark temperature bursts. Anything else
		    // is dropped.
		    switch (Frame[0])
				{
                case '!':
					{
						if(Frame[1] == '~')
						{
							ProcessAdcBurstAnswer();
						}
						else
						{
							// After GetBurstStringContents the next '!' line goes to the
							// burst-string parser and skips the command-letter check.
							if(burstStringContentsPending)
							{
								ProcessBurstStringContents();
							}
							else
							{
								ProcessCmdAnswer();
							}
						}
					}  
					break;
				
					case '*':
					{
						ProcessErrorAnswer();
					}
					break;
				
					case 'T':
					{
						ProcessTempBurst();
					}
					break;
				
					case '~':
					{
						ProcessTempBurst();
					}
					break;

					// Unknown lines are discarded without touching recStatus.
					default:
						Frame.Length = 0;
						break;
				}		
		}
	}	
	
	/// <summary>
	/// Fires when a new answer is received.
	/// </summary>
    private void OnNewAnswer(object sender, EventArgs e)
    {
        // Runs on the owner's thread through Invoke; ProcessCmdAnswer sets answerString just
        // before that call.
        if (NewAnswer != null)
            NewAnswer (this, new MiStringEventArgs (answerString));
    }

    /// <summary>
    /// This event occurs when .NET is searching for a device.
    /// </summary>
    private void OnSearchDevice(string s)
    {
        // Raised directly on the calling thread, unlike the answer, temperature and ADC
        // notifications.
        if (SearchDevice != null)
            SearchDevice(this, new MiStringEventArgs(s));
    }

    /// <summary>
    /// Fires when a new burststring is received.
    /// </summary>
    private void OnNewTemp(object sender, EventArgs e)
    {
    if (NewTemp != null)
        {
            // The event args carry a new one-element array holding 0.0.
            double[] values = new double[1];
            NewTemp(this, new Mi_TempEventArgs(values));
        }
    }
    
	/// <summary>
	/// Fires when new ADC-Values are received.
	/// </summary>
    private void OnNewAdc(object sender, EventArgs e)
    {
        // Subscribers can read the new values through AdcValues, which HandleAdcBurst has just
        // filled.
        if (NewAdc != null)
            NewAdc (this, new EventArgs());
    }

    /// <summary>
    /// Builds the transmit frame (address, command, EOL) and sends it.
    /// </summary>
    private void Send(string cmd, int retryCounter)
    {
        // Empties the received-line buffer and the transmit buffer. Example: address 5 and cmd
        // "?XU" give "005?XU" plus EOL; address 0 sends "?XU" alone; address -1 sends "000?XU".
        Frame.Length = 0;
        TxStr.Length = 0;

        // Addresses below -1 get no prefix, the same as 0.
        if (address > 0)
            TxStr.Append(address.ToString("000"));
        else if (address == -1)
            TxStr.Append("000");

        TxStr.Append(cmd);
        TxStr.Append(EOL);

        // For firmware data ("%P") only a placeholder is logged, which keeps the payload out of
        // the log file.
        if (cmdLetter == "%P")
        {
            if (address == 0)
                lf.Log("  Send: %P=...");
            else
                lf.Log("  Send: " + address.ToString("000") + "%P=...");
        }
        else
        {
            lf.Log("  Send: " + TxStr.ToString());
        }

        // Only writes. Waiting for and parsing the answer is left to the caller, so ResetBox,
        // which calls this directly, never waits.
        miSocket.Send(TxStr.ToString());
        lf.Log("  Send ready " + retryCounter.ToString());
    }

    /// <summary>
    /// Sends the cmd to the Mi and waits for the event we get, when a answer was received.
    /// </summary>
    /// <param name="cmd"></param>
    public void SendCmdWithEvent(string cmd)
    {
        // Each attempt sends the command and spins until the frame handlers, driven by
        // DataReceived, move recStatus off Waiting or the timeout passes. Attempts stop once the
        // status is Ready. With RetryCount 3 and 4000 ms, a silent device costs about 12 s before
        // MiTimeoutException is thrown. With RetryCount 0 or less nothing is sent and the method
        // returns normally.
        int  retryCounter = 0;
        DateTime  timeOut;
        TimeSpan  timeDiff;								//Difference between last active and current time
        
		recStatus = RecStatus.Waiting;			
		while (retryCounter < retryCount && recStatus != RecStatus.Ready)
		{
			recStatus = RecStatus.Waiting;
			
			Send (cmd, retryCounter);
			// Any address of -1 or below counts as broadcast: no answer is awaited and the attempt
			// is treated as Ready.
			if (address > -1)		// no answer if in broadcast mode !
			{
				
				// Zeitmessung f. Timeout
				timeOut = DateTime.Now;
				// Status changes come from the receive handler; this loop itself only turns
				// Waiting into Timeout.
				while (recStatus == RecStatus.Waiting)
				{
					timeDiff = DateTime.Now - timeOut;
					if (timeDiff.TotalMilliseconds > timeoutTime)
					{
						if (recStatus == RecStatus.Waiting)
						{
                            lf.Log("Timeout");
							recStatus = RecStatus.Timeout;
						}
					}
				    // Keeps the window message loop running during the wait, so owner.Invoke calls
				    // made by the parser from another thread can complete and the form stays
				    // responsive.
				    Application.DoEvents();
				}
				// Timeout, AnswerError and CmdNotImplemented all lead to another attempt while
				// attempts remain.
				retryCounter++;
			    if (recStatus == RecStatus.Error && !retryOnError)
			    break;
			    
        
		    }
			else
			{
				recStatus = RecStatus.Ready;
			}

        }
	    // Restoring here, before the exceptions below, undoes any per-command timeout even when
	    // the command fails.
	    if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = defMiTimeoutTime;
		else
			timeoutTime = TCPMiTimeoutTime;

		// Ready, or Waiting when no attempt ran, returns normally; every other status becomes the
		// matching exception naming the command.
		switch (recStatus)
			{
				case RecStatus.Timeout:
                    lf.Log("===> MiTimeoutException");
					throw new MiTimeoutException("Timeout @ cmd:" + cmd);
				case RecStatus.Error:
                    lf.Log("===> MiErrorException");
					throw new MiErrorException("Error @ cmd:" + cmd);
				case RecStatus.AnswerError:
                    lf.Log("===> MiAnswerErrorException");
					throw new MiAnswerErrorException("AnswerError @ cmd:" + cmd);
                case RecStatus.CmdNotImplemented:
                    lf.Log("===> MiCmdNotImplementedException");
                    throw new MiCmdNotImplementedException(String.Format("Command: {0} is not implemented", cmd));
                default:
					break;
			}				
    }

    /// <summary>
    /// Sends the cmd to the Mi- a function with only one given parameter
    /// </summary>
    /// <param name="cmd"></param>
    public void SendCmdWithoutEvent(string cmd)
    {
        // The raw reply line is discarded.
        string s = null;

        SendCmdWithoutEvent(cmd, ref s);
    }


	/// <summary>
	/// Polling of the MI-answer without events.
	/// </summary>
	/// <param name="cmd"></param>
	/// <param name="answer"></param>
	public void SendCmdWithoutEvent(string cmd, ref string answer)
    {				
		// Polling variant of the send loop. Each attempt empties rxBuff, sends, and reads one line
		// from the socket with timeoutTime as the read timeout. The line is fed back through
		// rxBuff into CheckAnswerFrame, so it is parsed exactly as in event mode and sets
		// recStatus. An empty line leaves the status at Waiting, which makes the loop try again;
		// if every attempt reads an empty line, the method returns without an exception.
		int     retryCounter = 0;							
		// Per-attempt record of the line read and the status it produced, one slot per attempt.
		string  [] anstring = new string[Math.Max(retryCount, 0)];
		RecStatus [] anstate = new RecStatus[Math.Max(retryCount, 0)];
		string  line = "";
					
		// answer ends up holding the last non-empty raw line, address prefix included, or stays
		// empty.
		answer = "";
		
		// Transmit data, wait for answer
		int i, k=0;
		recStatus = RecStatus.Waiting;
		while (retryCounter < retryCount && recStatus != RecStatus.Ready)
		{
			// Empties the ring buffer before each attempt so the parse below sees only the line
			// read now.
			rxBuff.Clear();
			recStatus = RecStatus.Waiting;
			
			Send (cmd, retryCounter);
			if (address > -1)
			{
				miSocket.ReadTimeout = timeoutTime;
				try
				{
					line = miSocket.ReadLine();
					if (line != "")
					{
						answer = line;
						
						for(i = 0; i < line.Length; i++)
						{
							rxBuff.Add(line[i]);
						}
						// The line ending that ReadLine removes is added back so CheckAnswerFrame
						// sees a complete line.
						rxBuff.Add('\r');
						rxBuff.Add('\n');

						CheckAnswerFrame();
						// Spins for about one millisecond, counting in k, before the status is
						// tested by the loop.
						DateTime  start = System.DateTime.Now;
						while ((System.DateTime.Now - start).TotalMilliseconds <= 1)
						{
							k++;
						}
					}
				}
				catch(TimeoutException)
				{
					recStatus = RecStatus.Timeout;
				}

				anstring[retryCounter] = line;
				anstate[retryCounter] = recStatus;

				retryCounter++;
				// With RetryOnError false an error reply ends the loop at once.
				if (recStatus == RecStatus.Error && !retryOnError)
					break;					
			}
			else
				recStatus = RecStatus.Ready;
		}

		// Restored before the exceptions below, so a per-command timeout never outlives the
		// command.
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = defMiTimeoutTime;
		else
			timeoutTime = TCPMiTimeoutTime;

		// Same outcome mapping as the event mode: Ready or Waiting return normally, other states
		// throw.
		switch (recStatus)
		{
			case RecStatus.Timeout:
                lf.Log("===> MiTimeoutException");
				throw new MiTimeoutException("Timeout @ cmd:" + cmd);
			case RecStatus.Error:
                lf.Log("===> MiErrorException");
				throw new MiErrorException("Error @ cmd:" + cmd);
			case RecStatus.AnswerError:
                lf.Log("===> MiAnswerErrorException");
				throw new MiAnswerErrorException("AnswerError @ cmd:" + cmd);
			case RecStatus.CmdNotImplemented:
                lf.Log("===> MiCmdNotImplementedException");
                throw new MiCmdNotImplementedException(String.Format("Command: {0} is not implemented", cmd));
            default:
				break;
		}
    }


    /// <summary>
    /// Derives cmdLetter from the command text. It drops a three-character prefix when the text
    /// starts with '0', then a leading '?', then everything from the first '='. Examples: "?XU"
    /// gives "XU", "HCR=0" gives "HCR", "?1%TS3" gives "1%TS3".
    /// </summary>
    private string BuildRecognitionString(string cmd)
    {
        string s = cmd;
    
    //delete the adress
        if (s[0] == '0')
                s = s.Remove(0, 3);

    //delete the question mark
        if (s[0] == '?')
                s = s.Remove(0, 1);

    //find the correct letters for recognition
        int index = s.IndexOf('=', 0);
        if (index > -1)
                s = s.Remove(index);
        
        return s;
    }

    /// <summary>
    /// Public entry for every command. It sets cmdLetter from the text, replacing whatever the
    /// caller assigned, drops unread characters, and hands over to the mode chosen by
    /// ReceiveWithoutEvent. Exceptions from the send methods reach the caller.
    /// </summary>
    public void SendCmd(string cmd)
    {
        cmdLetter = BuildRecognitionString(cmd);

        rxBuff.Clear();            
        	
		if (receiveWithoutEvent)
			SendCmdWithoutEvent (cmd);
		else
			SendCmdWithEvent (cmd);		
    }

	/// <summary>
	/// In event mode answer is left untouched; only polling mode fills it with the raw reply line.
	/// </summary>
	public void SendCmd(string cmd, ref string answer)
	{
        cmdLetter = BuildRecognitionString(cmd);
		
		rxBuff.Clear();            
		
		if (receiveWithoutEvent)
                SendCmdWithoutEvent (cmd, ref answer);
		else
                SendCmdWithEvent (cmd);

	}

    /// <summary>
    /// Tries 115200, 57600, 38400, 19200 and 9600 baud in turn. For each rate it raises
    /// SearchDevice, opens the port, moving on after any open failure, and reads UnitIdentifier
    /// with a 300 ms timeout, moving on after a MiTimeoutException. The first rate that answers
    /// stays in baudRate and its identifier is returned, while "0" means none answered and the port
    /// is closed. Other Mi exceptions reach the caller.
    /// </summary>
    public string OpenWithScanBaudrate()
    {
        Thread.Sleep(250);
        string comAddress = "0";

        int[] baud = new int[] {115200, 57600, 38400, 19200, 9600};
        foreach (int b in baud)
        {
            OnSearchDevice (b.ToString());
            // Handles pending window messages, such as repaints caused by SearchDevice
            // subscribers, before the blocking open.
            Application.DoEvents();

            baudRate = b;

            lf.Log(b.ToString() + " Baud");
            miSocket.ConnectStr = portName + "," + b.ToString();
            try
            {
                miSocket.OpenConnection();
            }
            catch
            {
                continue;
            }
            try
            {
                // Set again for each rate because every command resets timeoutTime when it ends.
                // With RetryCount 3, a silent rate costs about 900 ms, so five silent rates take
                // roughly 4.5 s plus the time to open.
                timeoutTime = 300;
                comAddress = UnitIdentifier;
            }
            catch (MiTimeoutException)
            {
                continue;
            }
            // Reached only when the identifier query succeeded; the port stays open at this rate.
            break;
        }
        if (comAddress == "0")
        {
            // Wenn der Controller nicht gefunden wird, die ConnectionClose-Methode aufrufen,
            // damit der Port wieder frei ist.
            miSocket.CloseConnection();
        }
        return comAddress;
    }

    public void CaliParameterStore(){
            // 2000 ms on both interfaces for the store command; afterwards the interface default
            // is set again.
            timeoutTime = 2000;
            cmdLetter = "%PS";

            this.SendCmd(cmdLetter);
            if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                timeoutTime = defMiTimeoutTime;
            else
                timeoutTime = TCPMiTimeoutTime;
    }

    /// <summary>
    /// Get or set the Profinet test mode.
    /// </summary>
    [Description("Get or set the Profinet test mode.")]
    [Browsable(false)]
    public bool ProfinetTestMode
    {
        get
        {
            // Queries the device and returns the flag that the reply parser stored in parms.box.
            cmdLetter = "%PNT";
            this.SendCmd("?%PNT");
            return parms.box.ProfinetTestMode;
        }
        set
        {
            // Sends 1 for true and 0 for false.
            int val = 0;
            cmdLetter = "%PNT";
            if (value == true)
                val = 1;
            else
                val = 0;

            this.SendCmd(String.Format("%PNT={0}", val));
        }
    }

    public void ResetBox()
    {
	    // Sent once through Send: no attempts beyond the first, no wait, no status check and no
	    // exception when nothing answers; rxBuff is not emptied either.
	    cmdLetter = "RS";
	    Send(cmdLetter, 0);
    }

    public void DeleteHead(int index)
    {
            // The index itself is sent as the head number, not parms.heads[index].addr; for
            // example index 2 sends "2DH".
            cmdLetter = String.Format("{0}DH", index);
            this.SendCmd(String.Format("{0}DH", index));
    }

    /// <summary>
    /// The function clear the memory list of all connected heads.\n Every on power up again connected heads will be added in the addressing sequenze.
    /// </summary>
    public void DeleteHeads()
    {
        // 6000 ms per attempt on both interfaces for clearing the head memory.
        timeoutTime = 6000;
        cmdLetter = "HC";
        this.SendCmd("HC=0");
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }

    public void DeleteHeadsNew()
    {
        // Same as DeleteHeads with the HCR register; SendCmd derives cmdLetter "HCR" from the
        // text.
        timeoutTime = 6000;
		this.SendCmd("HCR=0");
        
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }


    ///<summary>
    ///This function has to be called every time, when the head configuration has been changed (disconnect, change order of connection, disable a head).\n
    ///The Mi-Box will always register as first device and goes to the next communication address for the next device.
    ///</summary>
    public void StartHeadRegistration()
    {
        //If the dll is not used in the recommended way, then return
        if (!enabled)
            return;

        // 60000 ms per attempt on both interfaces; with RetryCount 3 a silent device blocks the
        // caller for up to three minutes.
        timeoutTime = 60000;
	    cmdLetter = "%SR";

        this.SendCmd("%SR");

        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }

    /// <summary>
    /// This function checks if the Mi can be accessib (not used, powered down, missing connection,...).
    /// </summary>
    /// <returns></returns>
    public bool IsConnectedBox()
    {
        // Returns false without sending when disabled or closed. Otherwise the device counts as
        // reachable if it answers the identifier query at all: an error reply ('*') still returns
        // true, while timeouts and IO errors return false. AnswerError and CmdNotImplemented
        // exceptions reach the caller.
        if (!enabled)
            return false;

        if (!Open)
            return false;

        try
        {
			string  xu = UnitIdentifier;
            return true;
        }
        catch(MiErrorException)
        {
            return true;
        }
        catch (MiTimeoutException)
        {
            return false;
        }
        catch (System.IO.IOException)
        {
            return false;
        }
    }

    ///<summary>
    ///The function reads the amount of successful registrated heads at the Mi3-Box. (based on the internal head list). \n
    ///When the function will be called the registration list has to be converted into the internal head memory.\n
    ///The registration list from the Mi-Box will be cleared every time when the function is called.
    ///</summary>
    public void GetHeadCount()
    {
        // When disabled, the local head list is emptied and nothing is sent.
        if (!enabled)
            {
                parms.heads.Clear();
                return;
            }

        // 3000 ms on the serial port; on Ethernet the current timeout stays, and the reply parser
        // fills the head list.
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 3000;
        cmdLetter = "HC";
        this.SendCmd("?HC");
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }

    ///<summary>
    ///Rebuilds the internal head list with the given number of heads (addresses 1...count).
    ///</summary>
    public void SetHeadCount(int count)
    {
        // Local only, nothing is sent. AddHead gets 1 to count in order, so count 3 calls
        // AddHead(1), AddHead(2) and AddHead(3), and a count of 0 or less leaves the list empty.
        parms.heads.Clear();
        for (int i = 0; i < count; i++)
        {
            parms.heads.AddHead(i + 1);
        }
    }

    ///<summary>
    ///Functions updates the header list with the info about registered head (based on registration list at the box) 
    ///The original list will be overwritten completly, without regard about data in the original header list.
    ///</summary>
   
    public void GetRegistratedHeadCount()
    {
        // When disabled the local head list is emptied and nothing is sent; otherwise ?HCR is sent
        // with 3000 ms on the serial port.
        if (!enabled)
        {
            parms.heads.Clear();
            return;
        }
        
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 3000;
		cmdLetter = "HCR";			
		this.SendCmd("?HCR");

        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                        timeoutTime = defMiTimeoutTime;
                    else
                        timeoutTime = TCPMiTimeoutTime;

    }

	/// <summary>
	/// This function switch the attached heads to Sleep-Mode. The heads were able to sense the temperature, but they are in power-sav-Mode.
	/// </summary>
    [Browsable(false)]
    [Description("Heads power off.")]
    public void HeadsPowerOff()
    {
        // 3000 ms on the serial port only; Ethernet keeps its current timeout.
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 3000;
        cmdLetter = "HPF";

        this.SendCmd("HPF");
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;

    }

	///<summary>
	///Head-Power-On resets the internal head-memory and switch the power of the attached heads on.\n
	///After the command you need a new head configuration by calling GetHeadCount().
	///</summary>
    [Description("Heads power on.")]
    [Browsable(false)]
    public void HeadsPowerOn()
    {
        // 3000 ms on the serial port only, as for HeadsPowerOff.
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 3000;
        cmdLetter = "HPN";

        this.SendCmd("HPN");
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
     }
    
    /// <summary>
    /// Reads the contents of the burst string of the box.
    /// </summary>
    public void GetBurstStringContents()
    {
		// The flag is set before sending so that the '!' reply goes to ProcessBurstStringContents,
		// which clears it. If no reply comes, the flag stays set until a later '!' line consumes
		// it or GetRatio, GetBottom or GetTop resets it.
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = 2500;				
        burstStringContentsPending = true;
        cmdLetter = "X$";
        this.SendCmd("?X$");
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }

	/// <summary>
	/// Reads the object and ambient ADC values of the head.
	/// </summary>
    public void GetADCs(int head)
    {
        // Two separate commands, object ADC then ambient ADC; if the first throws, the second is
        // not sent. head must be a valid index into parms.heads.
        cmdLetter = String.Format("{0}%ADT", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%ADT", parms.heads[head].addr));			
        cmdLetter = String.Format("{0}%ADA", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%ADA", parms.heads[head].addr));            
    }

	/// <summary>
	/// Reads the object ADC value of the head.
	/// </summary>
    public void GetAdcTobj(int head)
    {
        // Only the object ADC query; cmdLetter and command share the head's addr.
        cmdLetter = String.Format("{0}%ADT", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%ADT", parms.heads[head].addr));            
    }
	
	/// <summary>
	/// Reads the ambient ADC value of the head.
	/// </summary>
    public void GetAdcTint(int head)
    {
        cmdLetter = String.Format("{0}%ADA", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%ADA", parms.heads[head].addr));		
    }

	public double GetTobj(int head)
    {
        // In stand-alone mode the query carries no head address, but the result is still read from
        // parms.heads[head], so that index must exist.
        if (standAlone)
        {
            cmdLetter = "T";
            this.SendCmd("?T");
        }
        else
        {
            // Example: if the head's addr is 2, this sends "?2T" and cmdLetter becomes "2T".
            cmdLetter = String.Format("{0}T", parms.heads[head].addr);
            this.SendCmd(String.Format("?{0}T", parms.heads[head].addr));
        }
        return parms.heads[head].tobj;
    }

    public double GetTint(int head)
    {
        if (standAlone)
        {
            // Stand-alone ambient query without head address; the value still comes from
            // parms.heads[head].
            cmdLetter = "I";
            this.SendCmd("?I");
        }
        else
        {
            cmdLetter = String.Format("{0}I", parms.heads[head].addr);
            this.SendCmd(String.Format("?{0}I", parms.heads[head].addr));
        }
        return parms.heads[head].tint;
    }

    /// <summary>
    /// Returns the ratio value from the box receive register.
    /// </summary>
    /// <returns></returns>
    public double GetRatio()
    {
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = 2500;

        // Clears the burst-string flag so this reply goes to the normal answer matcher, and allows
        // 2500 ms on the serial port.
        burstStringContentsPending = false;
        cmdLetter = "%R";            
        this.SendCmd("?%R");
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
 
        return parms.box.cRRatio;
    }

    /// <summary>
    /// This function reads the value of the CTA foot contact temperature sensor.
    /// </summary>
    /// <returns>CTA temperature [°C or °F depending on the temerature unit].</returns>
    public double GetBottom()
    {			
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 2500;

        // Same pattern as GetRatio: normal answer matching and 2500 ms on the serial port.
        burstStringContentsPending = false;
        cmdLetter = "%B";            
        this.SendCmd("?%B");
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;

        return parms.box.cBBottemp;
    }

    public double GetTop()
    {
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 2500;
        // Same pattern as GetRatio, reading the %W register of the box.
        burstStringContentsPending = false;
        cmdLetter = "%W";
        this.SendCmd("?%W");
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;

        return parms.box.cWToptemp;
    }

    public int GetPower(int head)
    {
        if (standAlone)
        {
            // Stand-alone query uses plain "?Q"; otherwise the head's addr is placed between '?'
            // and the letter.
            cmdLetter = "Q";
            this.SendCmd("?Q");
        }
        else
        {
            cmdLetter = String.Format("{0}Q", parms.heads[head].addr);
            this.SendCmd(String.Format("?{0}Q", parms.heads[head].addr));
        }
        return parms.heads[head].power;
    }

    public int GetNPower(int head)
    {
	    if (standAlone)
        {
            // Same stand-alone rule as GetPower, with the letter R.
            cmdLetter = "R";
            this.SendCmd("?R");
        }
        else
        {
            cmdLetter = String.Format("{0}R", parms.heads[head].addr);
            this.SendCmd(String.Format("?{0}R", parms.heads[head].addr));
        }
	    return parms.heads[head].npower;
    }


    public double FTCVoltage(int FTC)
    {
        // FTC is written into the command, so FTC 1 sends "?TV1I" and the value comes back in
        // parms.box.FTCVoltage.
        cmdLetter = String.Format("TV{0}I", FTC);
        SendCmd(String.Format("?TV{0}I", FTC));
        return parms.box.FTCVoltage;
    }

    /// <summary>
    /// Method for backward compability!
    /// </summary>
    /// <returns></returns>
    public double GetPreselectedEmissivity(int head)
    {
        cmdLetter = String.Format("{0}EV", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}EV", parms.heads[head].addr));
        return parms.heads[head].preselectedEmissivityValue;
    }

    /// <summary>
    /// Method for backward compability!
    /// </summary>
    public void SetPreselectedEmissivity(int head, double value)
    {
        cmdLetter = String.Format("{0}EV", parms.heads[head].addr);
		// Three decimals, with the culture's decimal separator replaced by '.', so 0.95 is sent as
		// "0.950" even where the culture uses a comma.
		string temp = string.Format("{0}EV={1:F3}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    /// <summary>
    /// Method for backward compability!
    /// </summary>
    /// <returns>Value of the setpoint[°C or °F].</returns>
    public double GetPreselectedSetpoint(int head)
    {
        // Returns the setpoint the parser stored after the ?SV reply.
        cmdLetter = String.Format("{0}SV", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}SV", parms.heads[head].addr));
        return parms.heads[head].preselectedSetpointValue;
    }

    /// <summary>
    /// Method for backward compability!
    /// </summary>
    public void SetPreselectedSetpoint(int head, double value)
    {
        cmdLetter = String.Format("{0}SV", parms.heads[head].addr);
		// Same three-decimal, '.'-separated format as SetPreselectedEmissivity.
		string temp = string.Format("{0}SV={1:F3}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    /// <summary>
    /// Read emissivity value of the head.
    /// </summary>
    /// <returns>Value of the emissivity(unitless).</returns>
    public double GetEmissivity(int head)
    {
        // Returns the emissivity the parser stored after the reply for this head.
        cmdLetter = String.Format("{0}E", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}E", parms.heads[head].addr));
        return parms.heads[head].emissivity;
    }

    /// <summary>
    /// Write the emissivity value at the head.
    /// </summary>
    public void SetEmissivity(int head, double value)
    {
        cmdLetter = String.Format("{0}E", parms.heads[head].addr);
		// Example: addr 1 and 0.9 send "1E=0.900".
		string temp = string.Format("{0}E={1:F3}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
        this.SendCmd(temp);
    }

    /// <summary>
    /// Read the emissivity source of the head.
    /// </summary>
    /// <returns></returns>
    public MiEmissivitySource GetEmissivitySource(int head)
    {
        cmdLetter = String.Format("{0}ES", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}ES", parms.heads[head].addr));
        return parms.heads[head].emissivitySource;
    }

    public void SetEmissivitySource(int head, MiEmissivitySource value)
    {
        cmdLetter = String.Format("{0}ES", parms.heads[head].addr);
		// The cast sends the enum member's numeric value as the character with that code, so each
		// member stands for one command character.
		string temp = string.Format("{0}ES={1}",parms.heads[head].addr, (char) value);
        this.SendCmd(temp);
    }

    public MiHeadAlarmMode GetHeadAlarmMode(int head)
    {
        cmdLetter = String.Format("{0}KH", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}KH", parms.heads[head].addr));
        return parms.heads[head].headAlarmMode;
    }

    public void SetHeadAlarmMode(int head, MiHeadAlarmMode value)
    {
        cmdLetter = String.Format("{0}KH", parms.heads[head].addr);
		// Sent as one character in the same way as SetEmissivitySource.
		string temp = string.Format("{0}KH={1}", parms.heads[head].addr, (char) value);
        this.SendCmd(temp);
    }

    public MiTriggerModes GetTriggerMode(int head)
    {
        cmdLetter = String.Format("{0}XN", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}XN", parms.heads[head].addr));
        return parms.heads[head].triggerMode;
    }

    public void SetTriggerMode(int head, MiTriggerModes value)
    {
        cmdLetter = String.Format("{0}XN", parms.heads[head].addr);
		// Trigger mode goes out as a single character taken from the enum value.
		string temp = string.Format("{0}XN={1}", parms.heads[head].addr, (char) value);
        this.SendCmd(temp);
    }


    public MiLaserMode GetLaserMode(int head)
    {
        cmdLetter = String.Format("{0}HL", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}HL", parms.heads[head].addr));
        return parms.heads[head].laserMode;
    }

    public void SetLaserMode(int head, MiLaserMode value)
    {
        cmdLetter = String.Format("{0}HL", parms.heads[head].addr);
		// Laser mode goes out as a single character taken from the enum value.
		string temp = string.Format("{0}HL={1}", parms.heads[head].addr, (char) value);
        this.SendCmd(temp);
    }

    public void SetCalibrationDate(int head, System.DateTime dt)
    {
        // 800 ms on the serial port for this write.
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 800;

        cmdLetter = String.Format("{0}CFDT", parms.heads[head].addr);
		
		// The date is a four-digit year followed by two-digit month and day, and the time is
		// two-digit 24-hour hour, minute and second. The command joins the two parts with one
		// space after '='.
		string dateStr = string.Format("{0:0000}{1:00}{2:00}", 
									dt.Year,
									dt.Month,
									dt.Day);
		string timeStr = string.Format("{0:00}{1:00}{2:00}",
									dt.Hour,
									dt.Minute,
									dt.Second);

		string temp = string.Format("{0}CFDT={1} {2}", parms.heads[head].addr, dateStr, timeStr);
        this.SendCmd(temp);
        
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }

    public System.DateTime GetCalibrationDate(int head)
    {
        cmdLetter = String.Format("{0}CFDT", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}CFDT", parms.heads[head].addr));
        return parms.heads[head].CaliDateTime;
    }

    public void SetVerify23(int head, 
							double tAmbient, 
							double tSource1, 
							double tMeasure1,
							double tSource2,
							double tMeasure2,
							double tSource3,
							double tMeasure3)
    {
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 800;

        cmdLetter = String.Format("{0}CFLT", parms.heads[head].addr);
		// Seven values with one decimal each, separated by spaces: ambient, then three source and
		// measured pairs. The trailing spaces inside tAbStr and t2Str separate the joined parts;
		// for example 23, 100 and 99.5 begin "23.0 100.0 99.5 ".
		string tAbStr = string.Format("{0:F1} {1:F1} {2:F1} ", tAmbient, tSource1, tMeasure1);
		string t2Str = string.Format("{0:F1} {1:F1} ", tSource2, tMeasure2);
		string t3Str = string.Format("{0:F1} {1:F1}", tSource3, tMeasure3);
		// Each part has the culture's decimal separator turned into '.' before joining.
		tAbStr = tAbStr.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		t2Str = t2Str.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		t3Str = t3Str.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		string temp = string.Format("{0}CFLT={1}{2}{3}", parms.heads[head].addr, tAbStr, t2Str, t3Str);
		this.SendCmd(temp);
        
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }

    public void GetVerify23(int head)
    {            
        // Reply values are handled by the parser; nothing is returned here.
        cmdLetter = String.Format("{0}CFLT", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}CFLT", parms.heads[head].addr));
    }

    public void SetVerify80(int head, 
							double tAmbient, 
							double tSource1, 
							double tMeasure1,
							double tSource2, 
							double tMeasure2)
    {
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 800;

        cmdLetter = String.Format("{0}CFHT", parms.heads[head].addr);
		// Five values with one decimal each: ambient, then two source and measured pairs.
		string tAbStr = string.Format("{0:F1} {1:F1} {2:F1} ", tAmbient, tSource1, tMeasure1);
		string t2Str = string.Format("{0:F1} {1:F1}", tSource2, tMeasure2);
		tAbStr = tAbStr.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		t2Str = t2Str.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");

        string temp = String.Format("{0}CFHT={1}{2}", parms.heads[head].addr, tAbStr, t2Str);
		this.SendCmd(temp);
        
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }
    public void GetVerify80(int head)
    {
        cmdLetter = String.Format("{0}CFHT", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}CFHT", parms.heads[head].addr));
    }
    
    /// <summary>
    /// Resets the maximum head ambient temperature.
    /// </summary>
    /// <param name="head"></param>
    public void ResetMaxHeadAmbient(int head)
    {
        cmdLetter = String.Format("{0}%IH", parms.heads[head].addr);
        this.SendCmd(String.Format("{0}%IH=I", parms.heads[head].addr));
    }

    public void SetFlickerFilter(int head, int value)
    {
        cmdLetter = String.Format("{0}FF", parms.heads[head].addr);
					// The integer goes out in default formatting, with no decimal separator to
					// replace.
					string temp = String.Format("{0}FF={1}", parms.heads[head].addr, value);
        this.SendCmd(temp);
    }

    public int GetFlickerFilter(int head)
    {
        cmdLetter = String.Format("{0}FF", parms.heads[head].addr);
        SendCmd(String.Format("?{0}FF", parms.heads[head].addr));
        return parms.heads[head].flickerFilter;
    }

    public double GetSetpoint(int head)
    {
        cmdLetter = String.Format("{0}XS", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}XS", parms.heads[head].addr));
        return parms.heads[head].setpoint;
    }

    public void SetSetpoint(int head, double value)
    {
        cmdLetter = String.Format("{0}XS", parms.heads[head].addr);
		// One decimal with '.', so 250 is sent as "XS=250.0" after the head's addr.
		string temp = String.Format("{0}XS={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }
    
    public double GetTransmissivity(int head)
    {
        cmdLetter = String.Format("{0}XG", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}XG", parms.heads[head].addr));
        return parms.heads[head].transmissivity;
    }

    public void SetTransmissivity(int head, double value)
    {
        cmdLetter = String.Format("{0}XG", parms.heads[head].addr);
		// Three decimals with '.', as for emissivity.
		string temp = string.Format("{0}XG={1:F3}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
        this.SendCmd(temp);
    }

    public double GetAverage(int head)
    {
        cmdLetter = String.Format("{0}G", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}G", parms.heads[head].addr));
        return parms.heads[head].average;
    }

    public void SetAverage(int head, double value)
    {
        cmdLetter = String.Format("{0}G", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}G={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
        this.SendCmd(temp);
    }

    public double GetPeakHold(int head)
    {
        cmdLetter = String.Format("{0}P", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}P", parms.heads[head].addr));
        return parms.heads[head].peakHold;
    }

    public void SetPeakHold(int head, double value)
    {
        cmdLetter = String.Format("{0}P", parms.heads[head].addr);
		// One decimal with '.', for example 2 gives "P=2.0" after the addr.
		string temp = string.Format("{0}P={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public double GetValleyHold(int head)
    {
        cmdLetter = String.Format("{0}F", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}F", parms.heads[head].addr));
        return parms.heads[head].valleyHold;
    }

    public void SetValleyHold(int head, double value)
    {
        cmdLetter = String.Format("{0}F", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}F={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public double GetAmbientCompTemp(int head)
    {
        cmdLetter = String.Format("{0}A", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}A", parms.heads[head].addr));
        return parms.heads[head].ambientCompTemp;
    }

    public void SetAmbientCompTemp(int head, double value)
    {
        cmdLetter = String.Format("{0}A", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}A={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public MiAmbientBackgoundModes GetAmbientBackgroundCompensationMode(int head)
    {
        cmdLetter = String.Format("{0}AC", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}AC", parms.heads[head].addr));
        return parms.heads[head].ambientBackgroundCompensationMode;
    }

    public void SetAmbientBackgroundCompensationMode(int head, MiAmbientBackgoundModes value)
    {
        cmdLetter = String.Format("{0}AC", parms.heads[head].addr);
		// Mode goes out as one character taken from the enum value.
		string temp = string.Format("{0}AC={1}", parms.heads[head].addr, (char) value);
		this.SendCmd(temp);
    }

    public double GetAdvHoldAvgTime(int head)
    {
        cmdLetter = String.Format("{0}AA", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}AA", parms.heads[head].addr));
        return parms.heads[head].advHoldAvgTime;
    }

    public void SetAdvHoldAvgTime(int head, double value)
    {
        cmdLetter = String.Format("{0}AA", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}AA={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public double GetAdvHoldThreshold(int head)
    {
        cmdLetter = String.Format("{0}C", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}C", parms.heads[head].addr));
        return parms.heads[head].advHoldThreshold;
    }

    public void SetAdvHoldThreshold(int head, double value)
    {
        cmdLetter = String.Format("{0}C", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}C={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public double GetAdvHoldHysteresis(int head)
    {
        cmdLetter = String.Format("{0}XY", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}XY", parms.heads[head].addr));
        return parms.heads[head].advHoldHysteresis;
    }

    public void SetAdvHoldHysteresis(int head, double value)
    {
        cmdLetter = String.Format("{0}XY", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}XY={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

	public int burstcounter()
	{            
		// Box-level query without a head address.
		cmdLetter = "Z";
		this.SendCmd("?Z");
		return parms.box.burstcounter;
	}

    public int burstTimer()
    {
        // Box-level query without a head address.
        cmdLetter = "W";
        this.SendCmd("?W");
        return parms.box.bursttimer;
    }

    public double GetDeviceadjGain(int head)
    {
        cmdLetter = String.Format("{0}DG", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}DG", parms.heads[head].addr));
        return parms.heads[head].deviceadjGain;
    }

    public void SetDeviceAdjGain(int head, double value)
    {
        cmdLetter = String.Format("{0}DG", parms.heads[head].addr);
		// Three decimals with '.'.
		string temp = string.Format("{0}DG={1:F3}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public double GetDeviceAdjOffset(int head)
    {
        cmdLetter = String.Format("{0}DO", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}DO", parms.heads[head].addr));
        return parms.heads[head].deviceadjOffset;
    }

    public void SetDeviceadjOffset(int head, double value)
    {
        cmdLetter = String.Format("{0}DO", parms.heads[head].addr);
		// Three decimals with '.'.
		string temp = string.Format("{0}DO={1:F3}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public string GetHeadID(int head)
    {
        cmdLetter = String.Format("{0}HI", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}HI", parms.heads[head].addr));
        return parms.heads[head].id;
    }

    public string GetHeadEC(int head)
    {
        cmdLetter = String.Format("{0}HEC", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}HEC", parms.heads[head].addr));
        return parms.heads[head].ec;
    }

    public void SetHeadID(int head, string value)
    {
        // 500 ms on the serial port for this write; value goes into the command unchanged.
        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = 500;

        cmdLetter = String.Format("{0}HI", parms.heads[head].addr);
        this.SendCmd(String.Format("{0}HI={1}", parms.heads[head].addr, value));

        if (_InterfaceKind == MI3InterfaceKind.SerialPort)
            timeoutTime = defMiTimeoutTime;
        else
            timeoutTime = TCPMiTimeoutTime;
    }

    public string GetHeadSpecial(int head)
    {
        cmdLetter = String.Format("{0}HS", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}HS", parms.heads[head].addr));
        return parms.heads[head].special;
    }

    public void SetHeadSpecial(int head, string value)
    {
        cmdLetter = String.Format("{0}HS", parms.heads[head].addr);
        // value goes into the command unchanged, without any separator handling.
        this.SendCmd(String.Format("{0}HS={1}", parms.heads[head].addr, value));
    }
    
    public void SetHeadOEM(int head, bool isOem)
    {
	    cmdLetter = String.Format("{0}%OEM", parms.heads[head].addr);
        // Sends 1 for true and 0 for false.
        this.SendCmd(String.Format("{0}%OEM={1}", parms.heads[head].addr, isOem ? 1 : 0));
    }

    public string GetHeadSerialNumber(int head)
    {
        cmdLetter = String.Format("{0}HN", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}HN", parms.heads[head].addr));
        return parms.heads[head].serialNumber;
    }

    public void SetHeadSerialNumber(int head, string value)
    {
        cmdLetter = String.Format("{0}HN", parms.heads[head].addr);
        // value goes into the command unchanged.
        this.SendCmd(String.Format("{0}HN={1}", parms.heads[head].addr, value));
    }

    public double GetHeadRevision(int head)
    {
        cmdLetter = String.Format("{0}HV", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}HV", parms.heads[head].addr));
        return parms.heads[head].revision;
    }
            
    public double GetLowerLimit(int head)
    {
        cmdLetter = String.Format("{0}XB", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}XB", parms.heads[head].addr));
        return parms.heads[head].lowerLimit;
    }

    /// <summary>
    /// Set the lower limit for setpoint.
    /// </summary>
    /// <param name="head">Index of connected sensor head (1...n).</param>
    /// <param name="value">new lower setpoint limit [°C or °F depending on temerature unit].</param>
    public void SetLowerLimit(int head, double value)
    {
        cmdLetter = String.Format("{0}XB", parms.heads[head].addr);
		string temp = string.Format("{0}XB={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public double GetUpperLimit(int head)
    {
        cmdLetter = String.Format("{0}XH", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}XH", parms.heads[head].addr));
        return parms.heads[head].upperLimit;
    }

    public void SetUpperLimit(int head, double value)
    {
        cmdLetter = String.Format("{0}XH", parms.heads[head].addr);
		string temp = string.Format("{0}XH={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public double GetAlpha(int head)
    {
        cmdLetter = String.Format("{0}%D", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%D", parms.heads[head].addr));
        return parms.heads[head].alpha;
    }

	/// <summary>
	/// Write the sensor head alpha parameter into it.
	/// </summary>
	/// <param name="head">Sensor head index. If only one head connected it has to be 1.</param>
	/// <param name="value">The alpha value to be stored to sensor head.</param>
    public void SetAlpha(int head, double value)
    {
        cmdLetter = String.Format("{0}%D", parms.heads[head].addr);
		// Eight decimals with '.'.
		string temp = string.Format("{0}%D={1:F8}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    public double GetBeta(int head)
    {
        cmdLetter = String.Format("{0}%OD", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%OD", parms.heads[head].addr));
        return parms.heads[head].beta;
    }

	/// <summary>
	/// Deprecated. Will be removed in next firmware release!
	/// </summary>
	/// <param name="head"></param>
	/// <param name="value"></param>
    public void SetBeta(int head, double value)
    {
        cmdLetter = String.Format("{0}%OD", parms.heads[head].addr);
		// Eight decimals with '.'.
		string temp = string.Format("{0}%OD={1:F8}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    public double GetGamma(int head)
    {
        cmdLetter = String.Format("{0}%OG", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%OG", parms.heads[head].addr));
        return parms.heads[head].gamma;
    }

	/// <summary>
	/// Deprecated. Will be removed in next firmware release!
	/// </summary>
	/// <param name="head"></param>
	/// <param name="value"></param>
    public void SetGamma(int head, double value)
    {
        cmdLetter = String.Format("{0}%OG", parms.heads[head].addr);
		// Eight decimals with '.'.
		string temp = string.Format("{0}%OG={1:F8}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    public double GetGammaA(int head)
    {
        cmdLetter = String.Format("{0}%OGA", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%OGA", parms.heads[head].addr));
        return parms.heads[head].gammaA;
    }

    public void SetGammaA(int head, double value)
    {
        cmdLetter = String.Format("{0}%OGA", parms.heads[head].addr);
		// Eight decimals with '.'.
		string temp = string.Format("{0}%OGA={1:F8}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    public double GetGammaB(int head)
    {
        cmdLetter = String.Format("{0}%OGB", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%OGB", parms.heads[head].addr));
        return parms.heads[head].gammaB;
    }

    public void SetGammaB(int head, double value)
    {
        cmdLetter = String.Format("{0}%OGB", parms.heads[head].addr);
		// Eight decimals with '.'.
		string temp = string.Format("{0}%OGB={1:F8}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    public int GetProgrammableGain(int head)
    {
        cmdLetter = String.Format("{0}%PG", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%PG", parms.heads[head].addr));
        return parms.heads[head].programmableGain;
    }

    public void SetProgrammableGain(int head, int gain)
    {
        cmdLetter = String.Format("{0}%PG", parms.heads[head].addr);
        // Integer gain in default formatting.
        this.SendCmd(String.Format("{0}%PG={1}", parms.heads[head].addr, gain));
    }

    public int GetHeadSampleTime(int head)
    {
        cmdLetter = String.Format("{0}%ST", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%ST", parms.heads[head].addr));
        return parms.heads[head].sampleTime;
    }

    public void SetHeadSampleTime(int head, int sampleTime)
    {
        cmdLetter = String.Format("{0}%ST", parms.heads[head].addr);
        // Integer sample time in default formatting.
        this.SendCmd(String.Format("{0}%ST={1}", parms.heads[head].addr, sampleTime));
    }

    public double GetTemperatureCorrection(int head, int idx)
    {
        // idx is part of both command and cmdLetter, so idx 3 asks for "%TS3" of this head, and it
        // also selects the returned entry of temperatureCorrection.
        cmdLetter = String.Format("{0}%TS{1}", parms.heads[head].addr, idx);
        this.SendCmd(String.Format("?{0}%TS{1}", parms.heads[head].addr, idx));
        return parms.heads[head].temperatureCorrection[idx];
    }

    public void SetTemperatureCorrection(int head, int idx, double value)
    {
        cmdLetter = String.Format("{0}%TS{1}", parms.heads[head].addr, idx);
		// Nine decimals with '.', so 0.0012345 becomes "0.001234500" before it is put after "%TS"
		// and idx.
		string temp = string.Format("{0:F9}", value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(String.Format("{0}%TS{1}={2}", parms.heads[head].addr, idx, temp));
	}

    public double GetOffsetCorrection(int head, int idx)
    {
        cmdLetter = String.Format("{0}%OC{1}", parms.heads[head].addr, idx);
        this.SendCmd(String.Format("?{0}%OC{1}", parms.heads[head].addr, idx));
        return parms.heads[head].offsetCorrection[idx];
    }

    public void SetOffsetCorrection(int head, int idx, double value)
    {
        cmdLetter = String.Format("{0}%OC{1}", parms.heads[head].addr, idx);
		// Same nine-decimal format as SetTemperatureCorrection, for the %OC register.
		string temp = string.Format("{0:F9}", value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(String.Format("{0}%OC{1}={2}", parms.heads[head].addr, idx, temp));
	}

	public void SendHeadFirmware(string s)
	{
		// 1000 ms per attempt on the serial port. s goes after "%P=" unchanged, and Send logs only
		// a placeholder for it.
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = 1000;

		cmdLetter = "%P";
		this.SendCmd(string.Format("%P={0}", s));			
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = defMiTimeoutTime;
		else
			timeoutTime = TCPMiTimeoutTime;
	}

	public void FlashHead(int head)
	{
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = 180000;

		cmdLetter = "%FH";
		this.SendCmd(string.Format("%FH={0}",parms.heads[head].addr));			
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = defMiTimeoutTime;
		else
			timeoutTime = TCPMiTimeoutTime;
	}

	public void StartHeadBootLoader(int head)
	{
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = 800;
		cmdLetter = "%BO";
		this.SendCmd(string.Format("%BO={0}", parms.heads[head].addr));			
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = defMiTimeoutTime;
		else
			timeoutTime = TCPMiTimeoutTime;
	}

	public void StartBoxBootLoader()
	{
        // Box-level command without value; cmdLetter stays "%BOB".
        cmdLetter = "%BOB";
		this.SendCmd("%BOB");
	}

	public void StartApplication()
	{
		// Box-level command without value; cmdLetter stays "%APP".
		cmdLetter = "%APP";
		this.SendCmd("%APP");
	}

	public void SetHeadBurnID(int head, uint value)
	{
        cmdLetter = String.Format("{0}%HID", parms.heads[head].addr);
		// Eight hexadecimal digits, so 255 is sent as "000000FF".
		string temp = string.Format("{0}%HID={1:X8}", parms.heads[head].addr, value);
        this.SendCmd(temp);
    }

    public uint GetHeadBurnID(int head)
    {
        cmdLetter = String.Format("{0}%HID", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%HID", parms.heads[head].addr));
        
        // Logs the stored ID both in decimal and as eight hexadecimal digits.
        lf.Log(String.Format("in GetHeadBurnID BurnID von Kopf {0} = {1} = {1:X8}", parms.heads[head].addr, parms.heads[head].burnID, parms.heads[head].burnID));
        return parms.heads[head].burnID;
    }

	public void SendTempTableValue(int head, int idx, int value)
	{
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = 1000;

		// The finally restores the default timeout also when SendCmd throws.
		try
		{
			cmdLetter = String.Format("{0}%TT", parms.heads[head].addr);
			// Index and value are separated by one space; for example idx 4 and value 1200 send
			// "%TT=4 1200" after the addr.
			this.SendCmd(String.Format("{0}%TT={1} {2}", parms.heads[head].addr, idx, value));			
		}
		finally
		{
			if (_InterfaceKind == MI3InterfaceKind.SerialPort)
				timeoutTime = defMiTimeoutTime;
			else
				timeoutTime = TCPMiTimeoutTime;
		}
	}

    public void ReadTempTableValue(int head)
    {
        cmdLetter = String.Format("{0}%TT", parms.heads[head].addr);
        // Reply values are handled by the parser; nothing is returned here.
        this.SendCmd(String.Format("?{0}%TT", parms.heads[head].addr));
    }

	public void TemperatureTableWrite(int head)
	{
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = 20000;

		cmdLetter = String.Format("{0}%TW", parms.heads[head].addr);						
		this.SendCmd(String.Format("{0}%TW", parms.heads[head].addr));						
		if (_InterfaceKind == MI3InterfaceKind.SerialPort)
			timeoutTime = defMiTimeoutTime;
		else
			timeoutTime = TCPMiTimeoutTime;
	}

    public void SetTzero(int head, double value)
    {
        cmdLetter = String.Format("{0}%TZ", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}%TZ={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
    }

    public double GetTzero(int head)
    {
        cmdLetter = String.Format("{0}%TZ", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%TZ", parms.heads[head].addr));
        return parms.heads[head].tzero;
    }

    public void SetHeadOffset(int head, int value)
    {
        cmdLetter = String.Format("{0}%HO", parms.heads[head].addr);
        // Integer offset in default formatting.
        this.SendCmd(String.Format("{0}%HO={1}", parms.heads[head].addr, value));
    }

    public int GetHeadOffset(int head)
    {
        cmdLetter = String.Format("{0}%HO", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%HO", parms.heads[head].addr));
        return parms.heads[head].offset;
    }

    public void SetHeadLaserPower(int head, int value)
    {
        cmdLetter = String.Format("{0}%HL", parms.heads[head].addr);
        // Four hexadecimal digits, so 300 is sent as "012C".
        this.SendCmd(String.Format("{0}%HL={1}", parms.heads[head].addr, string.Format("{0:X4}",value)));
    }

    public int GetHeadLaserPower(int head)
    {
        cmdLetter = String.Format("{0}%HL", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%HL", parms.heads[head].addr));
        return parms.heads[head].laserPower;
    }

    public int GetHeadOffsetL(int head)
    {
        cmdLetter = String.Format("{0}%HOL", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%HOL", parms.heads[head].addr));
        return parms.heads[head].offsetL;
    }
    
    public void SetHeadTempSensorGain(int head, double value)
    {
        cmdLetter = String.Format("{0}%HTG", parms.heads[head].addr);
		// Eight decimals with '.'.
		string temp = string.Format("{0}%HTG={1:F8}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    public double GetHeadTempSensorGain(int head)
    {
        cmdLetter = String.Format("{0}%HTG", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%HTG", parms.heads[head].addr));
        return parms.heads[head].tempSensorGain;
    }

    public void SetHeadTempSensorOffset(int head, double value)
    {
        cmdLetter = String.Format("{0}%HTO", parms.heads[head].addr);
		// Eight decimals with '.'.
		string temp = string.Format("{0}%HTO={1:F8}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);
	}

    public double GetHeadTempSensorOffset(int head)
    {
        cmdLetter = String.Format("{0}%HTO", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%HTO", parms.heads[head].addr));
        return parms.heads[head].tempSensorOffset;
    }

	public void SetHeadTableBottom(int head, double value)
	{
		cmdLetter = String.Format("{0}%XB", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}%XB={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);		
	}

	public double GetHeadTableBottom(int head)
	{
		cmdLetter = String.Format("{0}%XB", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%XB", parms.heads[head].addr));
		return parms.heads[head].tableBottom;					
	}

	public void SetHeadTableTop(int head, double value)
	{
		cmdLetter = String.Format("{0}%XH", parms.heads[head].addr);
		// One decimal with '.'.
		string temp = string.Format("{0}%XH={1:F1}", parms.heads[head].addr, value);
		temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
		this.SendCmd(temp);		
	}

	public double GetHeadTableTop(int head)
	{
		cmdLetter = String.Format("{0}%XH", parms.heads[head].addr);
        this.SendCmd(String.Format("?{0}%XH", parms.heads[head].addr));
		return parms.heads[head].tableTop;					
	}


    /// <summary>
    /// Get or set the calibration mode of the device.
    /// </summary>
    [Description("Get or set the calibration mode of the device.")]
    [Browsable(false)]
    public bool CaliMode
    {
        get
        {
            // Returns the cached flag without querying the device.
            return parms.box.caliMode;
        }
        set
        {
            // Ignored when disabled. The same fixed command is sent for true and false, with 2000
            // ms on the serial port.
            if (enabled)
            {
                if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                    timeoutTime = 2000;

                cmdLetter = "CC";
                this.SendCmd("CC=berlin");

                if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                    timeoutTime = defMiTimeoutTime;
                else
                    timeoutTime = TCPMiTimeoutTime;

            }
        }
    }
    
    /// <summary>
    /// The Burst String Definition of the Mi.
    /// </summary>
    [Browsable(false)]
    [Description("The Burst String Definition of the Mi.")]
    public string BurstStringFormat
    {
        get
        {
            // Returns the format the parser stored from the ?$ reply.
            cmdLetter = "$";
            this.SendCmd("?$");
            return parms.box.burstStringFormat;
        }
        set
        {
            cmdLetter = "$";
            // The cache is updated only after SendCmd returns, so a failed write leaves it
            // unchanged.
            this.SendCmd(String.Format("$={0}", value));
            parms.box.burstStringFormat = value;
        }
    }
    /// <summary>
    /// The address of this class. If the value is 0, then we are in the stand allown mode.
    /// </summary>
    [Description("The address of this class. If the value is 0, then we are in the stand allown mode.")]
    [Browsable(false)]
    public int Address
    {
        get
        {
            return address;
        }
        set
        {
            // Also stored in parms.address; Send and CheckAnswerFrame use the local field.
            address = value;
            parms.address = value;
        }
    }

   
    ///<summary>
    ///The multidrop address of the Mi. If the value is 0 we are in the stand allown mode without multidrop adressing
    ///We talk to Mi3 without mulitdrop address as we read it with XA command	.
    ///</summary>
    [Description("The multidrop address of the Mi.")]
    [Browsable(false)]
    public int DeviceAddr
    {
        get
        {
            // Returns the address the parser stored from the ?XA reply.
            cmdLetter = "XA";
            this.SendCmd("?XA");
            return parms.box.deviceAddr;
        }
        set
        {
            // After the write, the local address is taken from parms.box.deviceAddr, not from
            // value, so later commands use whatever the parser stored there. parms.address is not
            // changed here, unlike in the Address setter.
            cmdLetter = "XA";
            this.SendCmd(String.Format("XA={0}", value));
            address = parms.box.deviceAddr;
        }
    }

    /// <summary>
    /// The special string of the device.
    /// Reading this Value returns the special text stored in the device.
    /// </summary>
    [Browsable(false)]
    [Description("The special string of the device.")]
    public string DeviceSpecial
    {
        get
        {
            // Returns the text the parser stored from the ?DS reply.
            cmdLetter = "DS";
            this.SendCmd("?DS");
            return parms.box.deviceSpecial;
        }
        set
        {
            cmdLetter = "DS";
            // Cache written after a successful send only.
            this.SendCmd(String.Format("DS={0}", value));
            parms.box.deviceSpecial = value;
        }
    }

    /// <summary>
    /// The kind of the installed communication module.
    /// </summary>
    [Browsable(false)]
    [Description("The kind of the installed communication module.")]
    public MiCommunicationModule CommunicationModule
    {
        get
        {
            // Returns the module the parser stored from the ?CM reply.
            this.cmdLetter = "CM";
            this.SendCmd("?CM");
            return parms.box.communicationModule;
        }
        set
        {
            // Ethernet, ProfiNet and EthernetIP are sent as their numbers. Any other value sends CM=-1.
            int kind = -1;
            if (value == MiCommunicationModule.Ethernet)
                kind = (int)MiCommunicationModule.Ethernet;
            else if (value == MiCommunicationModule.ProfiNet)
                kind = (int)MiCommunicationModule.ProfiNet;
            else if (value == MiCommunicationModule.EthernetIP)
                kind = (int)MiCommunicationModule.EthernetIP;

            cmdLetter = "CM";
            this.SendCmd(String.Format("CM={0}", kind));
        }
    }
    /// <summary>
    /// The kind of the connected extension module.
    /// </summary>
    [Description("The kind of the connected extension module.")]
    [Browsable(false)]
    public int ExtensionModule
    {
        get
        {
            // Read-only; returns the value parsed from the ?EM reply.
            this.cmdLetter = "EM";
            this.SendCmd("?EM");
            return parms.box.extensionModule;
        }
    }

    /// <summary>
    /// Get the device status flags of the MI3.
    /// Bit 0 = StartUp Flag, Bit 1 = Relay Fail Flag, Bit 2 = PowerSupply Fail Flag,...
    /// </summary>
    [Description("Get the device status flags of the MI3.")]
    [Browsable(false)]
    public ushort DeviceStatusFlags
    {
        get
        {
            // Read-only; the parsed bits come from parms.box.errorCode.
            this.cmdLetter = "EC";
            this.SendCmd("?EC");
            return parms.box.errorCode;
        }
    }

    /// <summary>
    /// The unit identifiere of the Mi3 as string.
    /// </summary>
    [Browsable(false)]
    [Description("The unit identifiere of the Mi3 as string.")]
    public string UnitIdentifier
    {
        get
        {
            // Also the probe that OpenWithScanBaudrate and IsConnectedBox use to detect the
            // device.
            cmdLetter = "XU";
            this.SendCmd("?XU");
            return parms.box.unitIdentifier;
        }
        set
        {
            cmdLetter = "XU";
            // Cache written after a successful send only.
            this.SendCmd("XU=" + value);
            parms.box.unitIdentifier = value;
        }
    }

    /// <summary>
    /// The serial number of the Mi3 box.
    /// </summary>
    [Description("The serial number of the Mi3 box.")]
    [Browsable(false)]
    public string BoxSerialNumber
    {
        get
        {
            cmdLetter = "XV";
            this.SendCmd("?XV");
            return parms.box.serialNumber;
        }
        set
        {
            // 1000 ms on the serial port for writing the serial number.
            if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                timeoutTime = 1000;

            cmdLetter = "XV";
            this.SendCmd("XV=" + value);
            parms.box.serialNumber = value;

            if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                timeoutTime = defMiTimeoutTime;
            else
                timeoutTime = TCPMiTimeoutTime;
        }
    }

    /// <summary>
    /// The firmware revision of the Mi3 box.
    /// </summary>
    [Description("The firmware revision of the Mi3 box.")]
    [Browsable(false)]
    public double BoxFirmwareRevision
    {
        get
        {
            // Numeric form of the firmware revision parsed from the ?XR reply.
            cmdLetter = "XR";
            this.SendCmd("?XR");
            return parms.box.firmwareRevision;
        }
    }

    /// <summary>
    /// The firmware revision of the Mi3 box as string.
    /// </summary>
    [Description("The firmware revision of the Mi3 box as string.")]
    [Browsable(false)]
    public string BoxFirmwareRevisionString
    {
        get
        {
            // Same query as BoxFirmwareRevision, returning the text form.
            cmdLetter = "XR";
            this.SendCmd("?XR");
            return parms.box.firmwareRevisionString;
        }
    }


    /// <summary>
    /// The temperature unit of the Mi.
    /// </summary>
    [Browsable(false)]
    [Description("The temperature unit of the Mi.")]
    public MiTempUnits TempUnit
    {
        get
        {
            // Returns the unit parsed from the ?U reply.
            cmdLetter = "U";
            this.SendCmd("?U");
            return parms.box.tempUnit;
        }
        set
        {
            // 2000 ms on the serial port; the unit goes out as one character taken from the enum
            // value, and the cache is written after success.
            if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                timeoutTime = 2000;

            cmdLetter = "U";
            this.SendCmd(String.Format("U={0}", (char) value));
            parms.box.tempUnit = value;

            if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                timeoutTime = defMiTimeoutTime;
            else
                timeoutTime = TCPMiTimeoutTime;
        }
    }

    /// <summary>
    /// Get or set the Analog Output Mode for output 1.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Analog Output Mode for output 1.")]
    public MiAnalogOutputMode AnalogOutputMode1
    {
        get
        {
            this.cmdLetter = "XO1O";
            this.SendCmd("?XO1O");
            return parms.box.analogOutputMode1;
        }
        set
        {
            this.cmdLetter = "XO1O";
            // The mode goes out as its number, so a value of 2 sends "XO1O=2".
            this.SendCmd(String.Format("XO1O={0}", (int) value));
            parms.box.analogOutputMode1 = value;
        }
    }

    /// <summary>
    /// Get or set the Analog Output Mode for output 2.
    /// </summary>
    [Description("Get or set the Analog Output Mode for output 2.")]
    [Browsable(false)]
    public MiAnalogOutputMode AnalogOutputMode2
    {
        get
        {
            this.cmdLetter = "XO2O";
            this.SendCmd("?XO2O");
            return parms.box.analogOutputMode2;
        }
        set
        {
            this.cmdLetter = "XO2O";
            // Numeric mode, cache written after success.
            this.SendCmd(String.Format("XO2O={0}", (int) value));
            parms.box.analogOutputMode2 = value;
        }
    }

    /// <summary>
    /// Get or set the Analog Output Mode for output 3.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Analog Output Mode for output 3.")]
    public MiAnalogOutputMode AnalogOutputMode3
    {
        get
        {
            this.cmdLetter = "XO3O";
            this.SendCmd("?XO3O");
            return parms.box.analogOutputMode3;
        }
        set
        {
            this.cmdLetter = "XO3O";
            // Numeric mode, cache written after success.
            this.SendCmd(String.Format("XO3O={0}", (int) value));
            parms.box.analogOutputMode3 = value;
        }
    }

    /// <summary>
    /// Get or set the Analog Output Mode for output 4.
    /// </summary>
    [Description("Get or set the Analog Output Mode for output 4.")]
    [Browsable(false)]
    public MiAnalogOutputMode AnalogOutputMode4
    {
        get
        {
            this.cmdLetter = "XO4O";
            this.SendCmd("?XO4O");
            return parms.box.analogOutputMode4;
        }
        set
        {
            this.cmdLetter = "XO4O";
            // Numeric mode, cache written after success.
            this.SendCmd(String.Format("XO4O={0}", (int) value));
            parms.box.analogOutputMode4 = value;
        }
    }


    /// <summary>
    /// Get or set the Analog Output Source for Output 1.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Analog Output Source for Output 1.")]
    public string AnalogOutputSource1
    {
        get
        {
            this.cmdLetter = "O1O";
            this.SendCmd("?O1O");
            return parms.box.analogOutput1Source;
        }
        set
        {
            this.cmdLetter = "O1O";
            // Source text goes out unchanged; cache written after success.
            this.SendCmd(String.Format("O1O={0}", value));
            parms.box.analogOutput1Source = value;
        }
    }

    /// <summary>
    /// Get or set the Analog Output Source for Output 2.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Analog Output Source for Output 2.")]
    public string AnalogOutputSource2
    {
        get
        {
            this.cmdLetter = "O2O";
            this.SendCmd("?O2O");
            return parms.box.analogOutput2Source;
        }
        set
        {
            this.cmdLetter = "O2O";
            // Source text goes out unchanged; cache written after success.
            this.SendCmd(String.Format("O2O={0}", value));
            parms.box.analogOutput2Source = value;
        }
    }

    /// <summary>
    /// Get or set the Analog Output Source for Output 3.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Analog Output Source for Output 3.")]
    public string AnalogOutputSource3
    {
        get
        {
            this.cmdLetter = "O3O";
            this.SendCmd("?O3O");
            return parms.box.analogOutput3Source;
        }
        set
        {
            this.cmdLetter = "O3O";
            // Source text goes out unchanged; cache written after success.
            this.SendCmd(String.Format("O3O={0}", value));
            parms.box.analogOutput3Source = value;
        }
    }

    /// <summary>
    /// Get or set the Analog Output Source for Output 4.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Analog Output Source for Output 4.")]
    public string AnalogOutputSource4
    {
        get
        {
            this.cmdLetter = "O4O";
            this.SendCmd("?O4O");
            return parms.box.analogOutput4Source;
        }
        set
        {
            this.cmdLetter = "O4O";
            // Source text goes out unchanged; cache written after success.
            this.SendCmd(String.Format("O4O={0}", value));
            parms.box.analogOutput4Source = value;
        }
    }

    /// <summary>
    /// Get or set the Low Range for Output 1.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Low Range for Output 1.")]
    public double LowRange1
    {
        get
        {
            this.cmdLetter = "L1O";
            this.SendCmd("?L1O");
            return parms.box.lowRange1;
        }
        set
        {
			this.cmdLetter = "L1O";
			// One decimal with '.', so 20 is sent as "L1O=20.0"; the cache is not written here.
			string temp = string.Format("L1O={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
			this.SendCmd(temp);
		}
    }

    /// <summary>
    /// Get or set the Low Range for Output 2.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Low Range for Output 2.")]
    public double LowRange2
    {
        get
        {
            this.cmdLetter = "L2O";
            this.SendCmd("?L2O");
            return parms.box.lowRange2;
        }
        set
        {
            this.cmdLetter = "L2O";
			// One decimal with '.'.
			string temp = string.Format("L2O={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// Get or set the Low Range for Output 3.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Low Range for Output 3.")]
    public double LowRange3
    {
        get
        {
            this.cmdLetter = "L3O";
            this.SendCmd("?L3O");
            return parms.box.lowRange3;
        }
        set
        {
            this.cmdLetter = "L3O";
			// One decimal with '.'.
			string temp = string.Format("L3O={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }


    /// <summary>
    /// Get or set the Low Range for Output 4.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the Low Range for Output 4.")]
    public double LowRange4
    {
        get
        {
            this.cmdLetter = "L4O";
            this.SendCmd("?L4O");
            return parms.box.lowRange4;
        }
        set
        {
            this.cmdLetter = "L4O";
			// One decimal with '.'.
			string temp = string.Format("L4O={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// Get or set the High Range for Output 1.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the High Range for Output 1.")]
    public double HighRange1
    {
        get
        {
            this.cmdLetter = "H1O";
            this.SendCmd("?H1O");
            return parms.box.highRange1;
        }
        set
        {
            this.cmdLetter = "H1O";
			// One decimal with '.'.
			string temp = string.Format("H1O={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// Get or set the High Range for Output 2.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the High Range for Output 2.")]
    public double HighRange2
    {
        get
        {
            this.cmdLetter = "H2O";
            this.SendCmd("?H2O");
            return parms.box.highRange2;
        }
        set
        {
            this.cmdLetter = "H2O";
			// One decimal with '.'.
			string temp = string.Format("H2O={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// Get or set the High Range for Output 3.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the High Range for Output 3.")]
    public double HighRange3
    {
        get
        {
            this.cmdLetter = "H3O";
            this.SendCmd("?H3O");
            return parms.box.highRange3;
        }
        set
        {
            this.cmdLetter = "H3O";
			// One decimal with '.'.
			string temp = string.Format("H3O={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// Get or set the High Range for Output 4.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the High Range for Output 4.")]
    public double HighRange4
    {
        get
        {
            this.cmdLetter = "H4O";
            this.SendCmd("?H4O");
            return parms.box.highRange4;
        }
        set
        {
            this.cmdLetter = "H4O";
			// One decimal with '.'.
			string temp = string.Format("H4O={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// The state of the panel.
    /// </summary>
    [Description("The state of the panel.")]
    [Browsable(false)]
    public MiPanelLock PanelLock
    {
        get
        {
            cmdLetter = "J";
            this.SendCmd("?J");
            return parms.box.panelLock;
        }
        set
        {
            cmdLetter = "J";
            // Lock state goes out as one character taken from the enum value.
            this.SendCmd(String.Format("J={0}", (char) value));
        }
    }

    /// <summary>
    /// The state of the Log.
    /// </summary>
    [Browsable(false)]
    [Description("The state of the Log.")]
    public int LogState
    {
        get
        {
            cmdLetter = "DL";
            this.SendCmd("?DL");
            return parms.box.logstate;
        }
        set
        {
            cmdLetter = "DL";
            // Integer state in default formatting.
            this.SendCmd(string.Format("DL={0}", value));
        }
    }

    ///<summary>
    /// The Log Interval.
    ///</summary>
    [Browsable(false)]
    [Description("The Log Interval.")]
    public double LogInterval
    {
        get
        {
            cmdLetter = "DLI";
            this.SendCmd("?DLI");
            return parms.box.loginterval;
        }
        set
        {
            cmdLetter = "DLI";
            // Default number formatting, then '.' as separator, so 1.5 is sent as "DLI=1.5" under
            // any culture.
            this.SendCmd(String.Format("DLI={0}", (double) value).Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."));
        }
    }

    /// <summary>
    /// The TCP time to live.
    /// </summary>
    [Description("The TCP time to live.")]
    [Browsable(false)]
    public int TCPTimeToLive
    {
        get
        {
            cmdLetter = "TTI";
            this.SendCmd("?TTI");
            return parms.box.tcpTimeToLive;
        }
        set
        {
            cmdLetter = "TTI";
            // Integer value in default formatting.
            this.SendCmd(String.Format("TTI={0}", value));
        }
    }

    /// <summary>
    /// The pointer to the line of the emissivity and setpoint tables.
    /// </summary>
    [Description("The pointer to the line of the emissivity and setpoint tables.")]
    [Browsable(false)]
    public int EmissivityPointer
    {
        get
        {
            cmdLetter = "EP";
            this.SendCmd("?EP");
            return parms.box.emissivityPointer;
        }
        set
        {
            cmdLetter = "EP";
            // Integer pointer in default formatting.
            this.SendCmd(String.Format("EP={0}", value));
        }
    }



    /// <summary>
    /// The mode of the LCD of the Mi.
    /// </summary>
    [Browsable(false)]
    [Description("The mode of the LCD of the Mi.")]
    public MiLCDmodes LcdMode
    {
        get
        {
            this.cmdLetter = "%LCD";
            this.SendCmd("?%LCD");
            return parms.box.lcdMode;
        }
        set
        {
            this.cmdLetter = "%LCD";
            // Numeric mode; cache written after success.
            this.SendCmd(String.Format("%LCD={0}", (int) value));
            parms.box.lcdMode = value;
        }
    }


    /// <summary>
    /// Get the key code of the Mi.
    /// </summary>
    [Browsable(false)]
    [Description("Get the key code of the Mi.")]
    public int KeyCode
    {
        get
        {
            cmdLetter = "%K";
            this.SendCmd("?%K");
            // Read-only key code parsed from the ?%K reply.
            return parms.box.KeyCode;
        }
    }

    /// <summary>
    /// Get the box temperature the Mi3.
    /// </summary>
    [Browsable(false)]
    [Description("Get the box temperature the Mi3.")]
    public double BoxTemp
    {
        get
        {
            this.cmdLetter = "XJ";
            this.SendCmd("?XJ");
            // Read-only box temperature parsed from the ?XJ reply.
            return parms.box.boxTemperature;
        }
    }
    /// <summary>
    /// Get the box temperature ADC value of the Mi3.
    /// </summary>
    [Browsable(false)]
    [Description("Get the box temperature ADC value of the Mi3.")]
    public int BoxTempADC
    {
        get
        {
            this.cmdLetter = "%XJA";
            this.SendCmd("?%XJA");
            // Read-only raw value parsed from the ?%XJA reply.
            return parms.box.BoxTempADC;
        }
    }

    /// <summary>
    /// Get or set the box temperature Gain value of the Mi3.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the box temperature Gain value of the Mi3.")]
    public double BoxTempGain
    {
        get
        {
            this.cmdLetter = "%XJG";
            this.SendCmd("?%XJG");
            return parms.box.BoxTempGain;
        }
        set
        {
            this.cmdLetter = "%XJG";
			// Four decimals with '.'.
			string temp = string.Format("%XJG={0:F4}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// Get or set the box temperature Zero value of the Mi3.
    /// </summary>
    [Description("Get or set the box temperature Zero value of the Mi3.")]
    [Browsable(false)]
    public double BoxTempZero
    {
        get
        {
            this.cmdLetter = "%XJZ";
            this.SendCmd("?%XJZ");
            return parms.box.BoxTempZero;
        }
        set
        {
            this.cmdLetter = "%XJZ";
			// One decimal with '.'.
			string temp = string.Format("%XJZ={0:F1}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// Get or set the relay mode of the Mi3.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the relay mode of the Mi3.")]
    public MiRelayMode RelayMode
    {
        get
        {
            this.cmdLetter = "KB";
            this.SendCmd("?KB");
            return parms.box.relayMode;
        }
        set
        {
            this.cmdLetter = "KB";
            // Relay mode goes out as one character taken from the enum value.
            this.SendCmd(String.Format("KB={0}", (char) value));
        }
    }

    /// <summary>
    /// Returns the Tint values of the first head.
    /// </summary>
    [Description("Returns the Tint values of the first head.")]
    [Browsable(false)]
    public int[] AdcValues
    {
        get
        {
            // Filled by HandleAdcBurst from ADC bursts; no command is sent.
            return parms.box.adc;
        }
    }

    /// <summary>
    /// Get or set the burst more of ADC or temperature.
    /// </summary>
    [Description("Get or set the burst more of ADC or temperature.")]
    [Browsable(false)]
    public MiBurstModes BurstMode
    {
        set
        {
            // Calibration mode is sent first on every assignment; values other than ADC and
            // Temperature send nothing further.
            this.CaliMode = true;
             
            switch (value)
            {
                case MiBurstModes.ADC:
                    this.cmdLetter = "%BA";
                    this.SendCmd("%BA");
                    break;
                case MiBurstModes.Temperature:
                    this.cmdLetter = "%BT";
                    this.SendCmd("%BT");
                    break;
            }
        }
    }

    /// <summary>
    /// Get or set the burst more of the mi3.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the burst more of the mi3.")]
    public bool Burst
    {
        get
        {
            return parms.box.burst;
        }
        set
        {
            this.cmdLetter = "V";
            // B for true and P for false; the getter only reads the cached flag.
            if (value == true)
                this.SendCmd("V=B");
            else
                this.SendCmd("V=P");
        }
    }

    /// <summary>
    /// if 1, MI3 fw passes through data to and from a connected microcontroller (most likely to sit on a communication module like ethernet or profinet)
    /// </summary>
    [Description("if 1, MI3 fw passes through data to and from a connected microcontroller (most likely to sit on a communication module like ethernet or profinet")]
    [Browsable(false)]
    public int BolMode
    {
        get
        {
            cmdLetter = "%BOL";
            this.SendCmd("?%BOL");
            return parms.box.bolMode;
        }
        set
        {
            // 2000 ms on the serial port for switching this mode.
            if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                timeoutTime = 2000;

            cmdLetter = "%BOL";
            this.SendCmd(String.Format("%BOL={0}", value));

            if (_InterfaceKind == MI3InterfaceKind.SerialPort)
                timeoutTime = defMiTimeoutTime;
            else
                timeoutTime = TCPMiTimeoutTime;

        }
    }

    /// <summary>
    /// Get the PN/ETH/ETHIP FW version
    /// </summary>
    [Browsable(false)]
    [Description("Get the PN/ETH/ETHIP FW version")]
    public string EthernetFWVersion
    {
        get
        {
            cmdLetter = "ETV";
            this.SendCmd("?ETV");
            // Read-only version text parsed from the ?ETV reply.
            return parms.box.ethernetFWVersion;
        }
    }

    public void ResetEthernetModule()
    {
        // Command without value; SendCmd keeps "RSE" as cmdLetter.
        cmdLetter = "RSE";
        this.SendCmd(this.cmdLetter);
    }

    public void RestoreBoxFactoryDefaults()
    {
        // Command without value; SendCmd keeps "XF" as cmdLetter.
        cmdLetter = "XF";
        this.SendCmd(this.cmdLetter);
    }

    /// <summary>
    /// defines EOL sequence. default is "\r\n". need to be only '\n' for setting BOL-Mode to flash firmware
    /// </summary>
    [Browsable(false)]
    [Description("defines EOL sequence. default is \"\\r\\n\". need to be only '\\n' for setting BOL-Mode to flash firmware")]
    public string EOL
    {
        get { return eol; }
        // Appended by Send to every command from the next command on.
        set { eol = value; }
    }

    public bool ShowMsgBoxExceptions
    {
        get { return isShowMsgBoxExceptions; }
        set 
        { 
            isShowMsgBoxExceptions = value;
            // Forwarded to the active socket only; the other socket keeps its own setting.
            miSocket.ShowMsgBoxExceptions = isShowMsgBoxExceptions;
        }
    }

    public bool DisableNagle
    {
        get { return isDisableNagle; }
        set 
        { 
            isDisableNagle = value;
            // Forwarded to the active socket only.
            miSocket.DisableNagle = isDisableNagle;
        }
    }


    /// <summary>
    /// Enable or disable the dll. 
    /// If enabled, all communication will work. Else all comminication will be blocked. This is useful, if we want to change the configuration of the control or communication access (change profinet name, change network adress of the Mi,...).
    /// </summary>
    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            // Checked only by the Open setter, IsConnectedBox, StartHeadRegistration,
            // GetHeadCount, GetRegistratedHeadCount and the CaliMode setter; other commands are
            // sent regardless.
            enabled = value;
        }
    }

    /// <summary>
    /// Sets receiving mode (events, polling).
    /// </summary>
    public bool ReceiveWithoutEvent
    {
        get
        {
            return receiveWithoutEvent;
        }
        set
        {
            receiveWithoutEvent = value;
			// Read by SendCmd on each call to choose polling or waiting, and forwarded to the
			// active socket.
			miSocket.ReceiveWithoutEvent = receiveWithoutEvent; 
		}
	}

    /// <summary>
    /// Statement of a stand alone communication access (without a multidrop comminication access).
    /// </summary>
    public bool StandAlone
    {
        get
        {
            return standAlone;
        }
        set
        {
            // Read by GetTobj, GetTint, GetPower and GetNPower, which then query without a head
            // address.
            standAlone = value;
        }
    }

	/// <summary>
	/// Access to the internal LogFile.
	/// </summary>
    [Description("Access to the internal LogFile.")]
    [Browsable(false)]
    public LogFile LF
    {
        get
        {
            return lf;
        }
    }



    // ==> Getter and setter for  communication over IP

    /// <summary>
    /// DHCP-client state (0 = off; 1 = on)
    /// </summary>
    [Description("DHCP-client state (0 = off; 1 = on)")]
    public int DHCPState
    {
        get
        {
            return _DHCPState;
        }
        set
        {
            _DHCPState = value;
        }
    }

    /// <summary>
    /// The MACAddress for the communication over IP.
    /// </summary>
    [Description("The MACAddress for the communication over IP.")]
    public string MACAddress
    {
        get
        {
            return _MACAddress;
        }
        set
        {
            _MACAddress = value;
        }
    }

    
    /// <summary>
    /// The IPAddress for the communication over IP.
    /// </summary>
    [Description("The IPAddress for the communication over IP.")]
    public string IPAddress
    {
        get
        {
            return _IpAddress;
        }
        set
        {
            // Rebuilds the TCP connect string; it takes effect at the next open.
            _IpAddress = value;
            IPSocket.ConnectStr = _IpAddress + " " + _IpPort;
        }
    }

    /// <summary>
    /// The Netmask Address for the communication over IP.
    /// </summary>
    [Description("The Netmask Address for the communication over IP.")]
    public string NMAddress
    {
        get
        {
            return _NetMask;
        }
        set
        {
            _NetMask = value;
        }
    }

    /// <summary>
    /// The Gateway Address for the communication over IP.
    /// </summary>
    [Description("The Gateway Address for the communication over IP.")]
    public string GWAddress
    {
        get
        {
            return _GWAddress;
        }
        set
        {
            _GWAddress = value;
        }
    }

    /// <summary>
    /// The Port Address for the communication over IP.
    /// </summary>
    [Description("The Port Address for the communication over IP.")]
    public string Port
    {
        get
        {
            return _IpPort;
        }
        set
        {
            _IpPort = value;
            // Rebuilds the TCP connect string together with the current address.
            IPSocket.ConnectStr = _IpAddress + " " + _IpPort;
        }
    }

    // ==> Functions for communication over IP for Box

    /// <summary>
    /// The DHCP state of the MI3 device.
    /// </summary>
    [Browsable(false)]
    [Description("The DHCP state of the MI3 device.")]
    public int DeviceDHCPState
    {
        get
        {
            cmdLetter = "IPU";
            this.SendCmd("?IPU");
            return parms.box.deviceDHCPState;
        }
        set
        {
            cmdLetter = "IPU";
            this.SendCmd(String.Format("IPU={0}", value));
            // Local copy updated only after the write succeeds.
            _DHCPState = value;
        }
    }

    /// <summary>
    /// The Webserver state of the MI3 device.
    /// </summary>
    [Browsable(false)]
    [Description("The Webserver state of the MI3 device.")]
    public int WebServerState
    {
        get
        {
            cmdLetter = "WS";
            this.SendCmd("?WS");
            return parms.box.webServerState;
        }
        set
        {
            cmdLetter = "WS";
            // Integer state in default formatting.
            this.SendCmd(String.Format("WS={0}", value));
        }
    }

    /// <summary>
    /// The MACAddress of the Mi.
    /// </summary>
    [Browsable(false)]
    [Description("The MACAddress of the Mi.")]
    public string DeviceMACAddress
    {
        get
        {
            string temp = "";
            cmdLetter = "MAC";
            this.SendCmd("?MAC");
            // Takes six two-character groups from the stored string and joins them with colons, so
            // that string needs at least 12 characters.
            for (int i = 0; i < 12; i = i + 2)
            {
                temp += parms.box.deviceMACAddress.Substring(i, 2);
                if (i < 10)
                    temp += ":";
            }
            return temp;
        }
        set
        {
            cmdLetter = "MAC";
            // Colons are removed before sending, while the local copy keeps the text as given.
            string temp = value.Replace(":", "");
            this.SendCmd(String.Format("MAC={0}", temp));
            _MACAddress = value;
        }
    }

    /// <summary>
    /// The IPAddress of the Mi.
    /// </summary>
    [Description("The IPAddress of the Mi.")]
    [Browsable(false)]
    public string DeviceIPAddress
    {
        get
        {
            cmdLetter = "IP";
            this.SendCmd("?IP");
            return parms.box.deviceIPAddress;
        }
        set
        {
            cmdLetter = "IP";
            this.SendCmd(String.Format("IP={0}", value));
            // Only the field changes; IPSocket.ConnectStr keeps the old address until the
            // IPAddress or Port setter rebuilds it.
            _IpAddress = value;
        }
    }

    /// <summary>
    /// The Gateway Address of the Mi.
    /// </summary>
    [Browsable(false)]
    [Description("The Gateway Address of the Mi.")]
    public string DeviceGWAddress
    {
        get
        {
            cmdLetter = "GW";
            this.SendCmd("?GW");
            return parms.box.deviceGateway;
        }
        set
        {
            cmdLetter = "GW";
            this.SendCmd(String.Format("GW={0}", value));
            // Local copy updated after success; it does not affect the connect string.
            _GWAddress = value;
        }
    }

    /// <summary>
    /// The Netmask Address of the Mi.
    /// </summary>
    [Browsable(false)]
    [Description("The Netmask Address of the Mi.")]
    public string DeviceNMAddress
    {
        get
        {
            cmdLetter = "NM";
            this.SendCmd("?NM");
            return parms.box.deviceNetmask;
        }
        set
        {
            cmdLetter = "NM";
            this.SendCmd(String.Format("NM={0}", value));
            // Local copy updated after success; it does not affect the connect string.
            _NetMask = value;
        }
    }

    /// <summary>
    /// The Port Address of the Mi.
    /// </summary>
    [Description("The Port Address of the Mi.")]
    public string DevicePort
    {
        get
        {
            cmdLetter = "PORT";
            this.SendCmd("?PORT");
            return parms.box.devicePort;
        }
        set
        {
            cmdLetter = "PORT";
            this.SendCmd(String.Format("PORT={0}", value));
            // Only the field changes; the TCP connect string keeps the old port until IPAddress or
            // Port is set.
            _IpPort = value;
        }
    }

    /// <summary>
    /// The Profinet Name of the Mi.
    /// </summary>
    [Description("The Profinet Name of the Mi.")]
    [Browsable(false)]
    public string DeviceProfinetName
    {
        get
        {
            cmdLetter = "PNN";
            this.SendCmd("?PNN");
            return parms.box.deviceProfinetName;
        }
        set
        {
            cmdLetter = "PNN";
            this.SendCmd(String.Format("PNN={0}", value));
            // Local copy updated after success.
            _ProfinetName = value;
        }
    }

    ///<summary>
    /// The used COM port.
    /// 
    /// Use only supported port names.
    /// Name examples: COM1, COM2, COM3, COM4, COM5, ..., COM99
    /// Linux: "/dev/ttyS0" or "/dev/ttyUSB0" or "/dev/ttyAMA0"
    /// Power PC: "/dev/ttS0" or "/dev/ttUSB0" or "/dev/ttAMA0"
    /// the mentioned names have to start with '/dev/tty' or '/dev/tt'.
    ///</summary>
    [Description("The used COM port.")]
    public string PortName
    {
        get
        {
            return portName;
        }
        set
        {
            portName = value;
            // Rebuilds the serial connect string; the Open setter builds it again from these
            // fields before opening.
            comSocket.ConnectStr = portName + "," + baudRate.ToString();
        }
    }

    ///<summary>
    ///The baudrate for the communication over a serial port.(2k...115k)
    ///</summary>
    [Browsable(false)]
    [Description("The baudrate for the communication over a serial port.")]
    public int BaudRate
    {
        get
        {
            return baudRate;
        }
        set
        {
            baudRate = value;
            // Rebuilds the serial connect string; an open port keeps its rate until reopened.
            comSocket.ConnectStr = portName + "," + baudRate.ToString();
        }
    }

    ///<summary>
    ///The baudrate for the communication over serial port of the Mi.
    ///</summary>
    [Description("The baudrate of the Mi.")]
    [Browsable(false)]
    public int DeviceBaudRate
    {
        get
        {
            cmdLetter = "BR";
            this.SendCmd("?BR");
            return parms.box.deviceBaudRate;
        }
        set
        {
            cmdLetter = "BR";
            this.SendCmd(String.Format("BR={0}", value));
            // The device gets the new rate while still at the old one. Then the local rate changes
            // and an open serial port is reopened, so both sides match.
            BaudRate = value;
            if (comSocket.IsOpen())
            {
                comSocket.CloseConnection();
                comSocket.OpenConnection();
            }
        }
    }

    /// <summary>
    /// Get or set the head communication burst speed.
    /// </summary>
    [Description("Get or set the head communication burst speed.")]
    [Browsable(false)]
    public int BurstSpeed
    {
        get
        {
            cmdLetter = "BS";
            this.SendCmd("?BS");
            return parms.box.burstSpeed;
        }
        set
        {
            cmdLetter = "BS";
            // Integer speed in default formatting.
            this.SendCmd(String.Format("BS={0}", value));
        }
    }

    /// <summary>
    /// Get the unique box ID.
    /// </summary>
    [Description("Get the unique box ID.")]
    [Browsable(false)]
    public string UniqueID
    {
        get
        {
            cmdLetter = "%UID";
            this.SendCmd("?%UID");
            // Read-only ID parsed from the ?%UID reply.
            return parms.box.uniqueID;
        }
    }

    /// <summary>
    /// Get or set the sample time of the box.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the sample time of the box.")]
    public int BoxSampleTime
    {
        get
        {
            cmdLetter = "%STB";
            this.SendCmd("?%STB");
            return parms.box.boxSampleTime;
        }
        set
        {
            cmdLetter = "%STB";
            // Integer sample time in default formatting.
            this.SendCmd(String.Format("%STB={0}", value));
        }
    }

    /// <summary>
    /// Get or set the offset of the DAC1 channel.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the offset of the DAC1 channel.")]
    public double Dac1Offset
    {
        get
        {
            cmdLetter = "%D1O";
            this.SendCmd("?%D1O");
            return parms.box.dac1Offset;
        }
        set
        {
            cmdLetter = "%D1O";
			// Six decimals with '.'.
			string temp = string.Format("%D1O={0:F6}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    /// <summary>
    /// Get or set the gain of the DAC1 channel.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the gain of the DAC1 channel.")]
    public double Dac1Gain
    {
        get
        {
            cmdLetter = "%D1G";
            this.SendCmd("?%D1G");
            return parms.box.dac1Gain;
        }
        set
        {
            cmdLetter = "%D1G";
			// Six decimals with '.'.
			string temp = string.Format("%D1G={0:F6}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }


    /// <summary>
    /// Get or set the offset of the DAC2 channel.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the offset of the DAC2 channel.")]
    public double Dac2Offset
    {
        get
        {
            cmdLetter = "%D2O";
            this.SendCmd("?%D2O");
            return parms.box.dac2Offset;
        }
        set
        {
            cmdLetter = "%D2O";
			// Six decimals with '.'.
			string temp = string.Format("%D2O={0:F6}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }
    
    /// <summary>
    /// Get or set the gain of the DAC2 channel.
    /// </summary>
    [Browsable(false)]
    [Description("Get or set the gain of the DAC2 channel.")]
    public double Dac2Gain
    {
        get
        {
            cmdLetter = "%D2G";
            this.SendCmd("?%D2G");
            return parms.box.dac2Gain;
        }
        set
        {
            cmdLetter = "%D2G";
			// Six decimals with '.'.
			string temp = string.Format("%D2G={0:F6}", value);
			temp = temp.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            this.SendCmd(temp);
        }
    }

    ///<summary>
    /// The time before a time out occurs, if the Mi send no answer.
    ///</summary>
    [Description("The time before a time out occurs, if the Mi send no answer.")]
    [Browsable(false)]
    public int TimeoutTime
    {
        get
        {
            return timeoutTime;
        }
        set
        {
            // Holds only until the next command ends, since each command restores the interface
            // default; before the first command it is 4000 ms on both interfaces.
            timeoutTime = value;
        }
    }

    /// <summary>
    /// TCP timeout time
    /// </summary>
    [Description("TCP timeout time")]
    [Browsable(false)]
    public int TCPTimeoutTime
    {
        get
        {
            return TCPMiTimeoutTime;
        }
        set
        {
            // Used as the restored timeout after every Ethernet command from then on.
            TCPMiTimeoutTime = value; 
        }
    }

    ///<summary>
    ///The count of retrys at timeout.
    ///</summary>
    [Description("The count of retrys at timeout.")]
    [Browsable(false)]
    public int RetryCount
    {
        get
        {
            return retryCount;
        }
        set
        {
            // Total attempts per command; 0 or less makes SendCmd send nothing and return without
            // error.
            retryCount = value;
        }
    }

    /// <summary>
    /// Retry also, if the answer is an error.
    /// </summary>
    [Browsable(false)]
    [Description("Retry also, if the answer is an error.")]
    public bool RetryOnError
    {
        get
        {
            return retryOnError;
        }
        set
        {
            // Read after each attempt; only an Error status is affected.
            retryOnError = value;
        }
    }

    /// <summary>
    /// Open or close the connection to the Mi.
    /// </summary>
    [Description("Open or close the connection to the Mi.")]
    [Browsable(false)]
    public bool Open
    {
        get
        {
            // Reports the active socket only.
            return (miSocket.IsOpen());
        }
        set
        {
            //If the dll is not used in the recommended way, then return
            if (!enabled)
                return;

            //Close connection, if open
            if (value == false)
            {
                if (miSocket.IsOpen())
                {
                    miSocket.CloseConnection();
                    // Marking Ready ends a waiting loop that may still be polling recStatus.
                    recStatus = RecStatus.Ready;
                }
            }
            else
            {
                //Close connection, if open
                if (miSocket.IsOpen())
                {
                    miSocket.CloseConnection();
                }
                //Build connection string.
                switch (_InterfaceKind)
                {
                    case MI3InterfaceKind.SerialPort:
                        // The serial connect string is rebuilt from portName and baudRate; the
                        // Ethernet socket uses the string set by IPAddress and Port.
                        miSocket.ConnectStr = String.Format("{0},{1}", portName, baudRate);
                        miSocket.OpenConnection();
                        break;
                    case MI3InterfaceKind.Ethernet:
                        miSocket.OpenConnection();
                        break;
                }
            }
        }
    }

	public ArrayList CommandDescription
    {
        get
        {
		    // Passed through from the parameter object without a command.
		    return parms.CommandDescription;
        }
    }

    public MiParameter Parms
    {
        get
        {
			return parms;            
		}  
	}

    // Events -----------------------------------------------------------------

				
	/// <summary>
	/// Event when the answer of the Mi was read completely.
	/// </summary>
    public event MiStringEventHandler NewAnswer;			
	
	/// <summary>
	/// Event used of the .NET application, when the .NET application is searching for an device which he support.
	/// </summary>
    public event MiStringEventHandler SearchDevice;

	/// <summary> 
	/// Event when a new burststring has arrived.
	/// </summary>
    public event Mi_TempEventHandler NewTemp;

	
	/// <summary>
	/// Event when new ADC-Values are available.
	/// </summary>
    public event EventHandler NewAdc;
}
