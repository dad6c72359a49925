/*
 * Implements a Windows Forms test terminal for one RS-232 port: the user picks a port and line
 * settings, opens it, toggles DTR and RTS, sends the text box contents, and watches received data
 * and CTS/DSR changes in a black debug text box. SerialPort raises its DataReceived and PinChanged
 * events on a worker thread, and each handler starts a short-lived thread that marshals onto the
 * UI thread with Invoke before any control is touched. Received text and pin states are kept in
 * fields that the handler lists read on the UI thread. The debug mode decides which messages reach
 * the terminal. Public members such as setPortName, togglePort and transmit let the form drive the
 * port without clicks.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace RS232Port
{
    /// <summary>
    /// The Main Form for RS232 testing.
    /// </summary>
    public class RS232MainForm : Form
    {
        //Declarations
        private string[] _portNames;
        /// <summary>
        /// Last text passed to updateStatusMessage, exposed through Status.
        /// </summary>
        private string _statusString;
        /// <summary>
        /// Most recent chunk read by _port_DataReceived; it is written on the UI thread immediately
        /// before _receiveDataHandlers runs, so handlers read the chunk that triggered them.
        /// </summary>
        private string _serialData;
        /// <summary>
        /// Multicast list run on the UI thread for each received chunk; the constructor puts
        /// onReceiveData in it, and receiveDataEvent lets other code join.
        /// </summary>
        private receiveDataEventHandler _receiveDataHandlers;
        /// <summary>
        /// Multicast list run on the UI thread when CTS or DSR changes; the constructor adds
        /// onPinChanged and then updateButtons, and that order matters because onPinChanged
        /// refreshes _ctsDsrStates before the buttons are recoloured.
        /// </summary>
        private pinChangedEventHandler _pinChangedHandlers;
        /// <summary>
        /// Each port event overwrites these references with a new thread, so they only point at the
        /// latest one started.
        /// </summary>
        private Thread receiveDataThread, pinStateChangedThread;
        /// <summary>
        /// Last CTS (index 0) and DSR (index 1) levels seen, compared against the live pins to
        /// detect a change.
        /// </summary>
        private bool[] _ctsDsrStates = new bool[2];
        /// <summary>
        /// Starts at the enum default, silent, until the constructor sets quiet.
        /// </summary>
        private debugTerminalMode _debugMode;

        private System.Windows.Forms.TextBox debugTextBox;
        /// <summary>
        /// Created with the components container, so Dispose releases it together with the two
        /// timers.
        /// </summary>
        private System.IO.Ports.SerialPort _port;
        private System.Windows.Forms.ComboBox comPortSelectionComboBox;
        private System.Windows.Forms.Button openPortButton;
        private System.Windows.Forms.Button dtrEnableButton;
        private System.Windows.Forms.Button rtsEnableButton;
        private System.Windows.Forms.Button ctsHoldingButton;
        private System.Windows.Forms.Button dsrHoldingButton;
        private System.Windows.Forms.GroupBox debugTerminalModeGroupBox;
        private System.Windows.Forms.RadioButton verboseRadioButton;
        private System.Windows.Forms.RadioButton quietRadioButton;
        private System.Windows.Forms.RadioButton silentRadioButton;
        private System.Windows.Forms.ComboBox bitsPerSecondComboBox;
        private System.Windows.Forms.GroupBox portSettingsGroupBox;
        private System.Windows.Forms.Label bitsPerSecondLabel;
        private System.Windows.Forms.ComboBox stopBitsComboBox;
        private System.Windows.Forms.Label stopBitsLabel;
        private System.Windows.Forms.ComboBox parityComboBox;
        private System.Windows.Forms.Label parityLabel;
        private System.Windows.Forms.ComboBox dataBitsComboBox;
        private System.Windows.Forms.Label dataBitsLabel;
        private System.Windows.Forms.ComboBox flowControlComboBox;
        private System.Windows.Forms.Label flowControlLabel;
        private System.Windows.Forms.TextBox clipboardTextBox;
        private System.Windows.Forms.Timer resetTXImageTimer;
        private System.Windows.Forms.Timer resetRXImageTimer;
        private System.Windows.Forms.Button sendDataButton;
        private System.Windows.Forms.Button clearDebugTerminalButton;
        private System.Windows.Forms.StatusStrip RS232PortStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel rxToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel txToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        /// <summary>
        /// Owns _port and both timers; Dispose disposes it.
        /// </summary>
        private IContainer components = null;

        //Events
        /// <summary>
        /// The Receive Data Event.
        /// </summary>
        public event receiveDataEventHandler receiveDataEvent
        {
            // Synchronized makes add and remove lock this form instance, so concurrent subscribers
            // cannot lose each other's delegates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _receiveDataHandlers += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _receiveDataHandlers -= value;
            }
        }

        /// <summary>
        /// The Pin Changed Event.
        /// </summary>
        public event pinChangedEventHandler pinChangedEvent
        {
            // Same locking as receiveDataEvent, guarding the pin-changed handler list.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _pinChangedHandlers += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _pinChangedHandlers -= value;
            }
        }

        /// <summary>
        /// The debug mode of the terminal.
        /// </summary>
        public debugTerminalMode DebugMode
        {
            get
            {
                return _debugMode;
            }
            set
            {
                _debugMode = value;
            }
        }

        /// <summary>
        /// The Status of the RS232 Port.
        /// </summary>
        public string Status
        {
            // Read-only; the text changes only through updateStatusMessage.
            get
            {
                return _statusString;
            }
        }

        /// <summary>
        /// The Serial Port.
        /// <note type="implementnotes">
        /// The port should only be made available to 
        /// outside objects as read only for access purposes,
        /// but otherwise should be hidden for encapsulation purposes.
        /// </note>
        /// </summary>
        public SerialPort Port
        {
            // Returns the live SerialPort, so callers can read state such as IsOpen or CtsHolding
            // but could also change its settings.
            get
            {
                return _port;
            }
        }

        /// <summary>
        /// The available port names.
        /// </summary>
        public string[] PortNames
        {
            get
            {
                return _portNames;
            }
        }

        /// <summary>
        /// The received serial data.
        /// </summary>
        public string SerialData
        {
            get
            {
                return _serialData;
            }
        }

        /// <summary>
        /// The states of the CTS and DSR pins.
        /// </summary>
        public bool[] CTSDSRStates
        {
            // Returns the field array itself, so callers see later updates made by onPinChanged
            // and writes to it change the comparison in _port_PinChanged.
            get
            {
                return _ctsDsrStates;
            }
        }

        /// <summary>
        /// Constructor for the RS232MainForm class.
        /// </summary>
        public RS232MainForm()
        {
            //Necessities
            InitializeComponent();

            //Add Port Names To Combo Box
            comPortSelectionComboBox.Items.AddRange(SerialPort.GetPortNames());

            //Get Port Names
            _portNames = new string[comPortSelectionComboBox.Items.Count];
            // The port list is read once at construction and never refreshed, so ports attached
            // later do not appear.
            _portNames = SerialPort.GetPortNames();

            //Status Update
            updateStatusMessage("Open a serial port from the drop down menu.");

            //Configure Debug Mode
            _debugMode = debugTerminalMode.quiet;

            //Run
            _receiveDataHandlers += onReceiveData;

            //Update
            _pinChangedHandlers += new pinChangedEventHandler(onPinChanged);
            // The instance methods are added in this order, so each pin change first records the
            // new levels and then recolours the CTS/DSR buttons.
            _pinChangedHandlers += new pinChangedEventHandler(updateButtons);
        }

        /// <summary>
        /// Occurs when the selected port changes.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void comPortSelectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Change Port Name For COM
            _port.PortName = comPortSelectionComboBox.SelectedItem.ToString();

            //Enable Open Port Button
            openPortButton.Enabled = true;
            openPortButton.Text = "Open Port";
            // With the port still closed this resets the CTS/DSR colours and keeps DTR and,
            // depending on handshake, RTS disabled.
            updateButtons();
        }

        /// <summary>
        /// Sets the port's name. Call this function if you're using the driver without the GUI.
        /// </summary>
        /// <param name="name">The desired port name.</param>
        public void setPortName(string name)
        {
            // SerialPort rejects a name change while the port is open, so call this before
            // togglePort opens it.
            _port.PortName = name;
        }

        /// <summary>
        /// Occurs when the openPortButton is clicked.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void openPortButton_Click(object sender, EventArgs e)
        {
            // togglePort returns the state after the attempt, so a failed open lands in the else
            // branch and leaves the button reading Open Port.
            if (togglePort())
            {
                //Port Opened
                openPortButton.BackColor = Color.Lime;
                openPortButton.Text = "Close Port";
            }
            else
            {
                //Port Closed
                openPortButton.BackColor = Control.DefaultBackColor;
                openPortButton.Text = "Open Port";
            }

            //Update The Tooltip Things
            updateButtons();
        }

        /// <summary>
        /// Opens and closes the port.
        /// </summary>
        public bool togglePort()
        {
            // Works as a toggle: whichever state the port is in, one call moves it to the other,
            // and the caller learns which from the return value.
            if (!_port.IsOpen)
            {
                //Open Port
                try
                {
                    _port.Open();
                }
                catch (Exception ex)
                {
                    updateStatusMessage("Could not open port " + _port.PortName + ": " + ex.Message);
                    // Returning here skips the enabling lines below, so the settings combo boxes
                    // keep their current state after a failed open.
                    return false;
                }
                // Reaching this line means Open succeeded; any exception from it was reported in
                // the status bar instead of propagating.
                updateStatusMessage("Opened Port: " + _port.PortName);

                //Update Port Settings So The Driver Is In Sync With The Hardware
                updatePortSettings();
            }
            else
            {
                //Close Port
                _port.Close();
                updateStatusMessage("Closed Port: " + _port.PortName);
            }

            //Enablers
            comPortSelectionComboBox.Enabled = !_port.IsOpen;
            // Line settings can only be changed while the port is closed; each combo is disabled
            // whenever IsOpen is true.
            bitsPerSecondComboBox.Enabled = !_port.IsOpen;
            dataBitsComboBox.Enabled = !_port.IsOpen;
            parityComboBox.Enabled = !_port.IsOpen;
            stopBitsComboBox.Enabled = !_port.IsOpen;
            flowControlComboBox.Enabled = !_port.IsOpen;

            // IsOpen is read after the open or close, so the result reflects the actual port
            // state.
            return _port.IsOpen;
        }

        /// <summary>
        /// Updates the buttons.
        /// </summary>
        public void updateButtons()
        {
            // Reads the pin levels straight from the port rather than from _ctsDsrStates, so the
            // colours match the hardware at the moment of the call.
            if (_port.IsOpen)
            {
                if (_port.CtsHolding)
                    ctsHoldingButton.BackColor = Color.Lime;
                else
                    ctsHoldingButton.BackColor = Control.DefaultBackColor;

                if (_port.DsrHolding)
                    dsrHoldingButton.BackColor = Color.Lime;
                else
                    dsrHoldingButton.BackColor = Control.DefaultBackColor;
            }

            else
            {
                ctsHoldingButton.BackColor = Control.DefaultBackColor;
                dsrHoldingButton.BackColor = Control.DefaultBackColor;
            }

            // DTR can only be toggled on an open port.
            dtrEnableButton.Enabled = _port.IsOpen;

            // When the handshake is RequestToSend or RequestToSendXOnXOff the RTS button is left
            // as it was; otherwise its enabled state follows IsOpen like DTR.
            if (_port.Handshake != Handshake.RequestToSendXOnXOff && _port.Handshake != Handshake.RequestToSend)
                rtsEnableButton.Enabled = _port.IsOpen;
        }

        //DTR and RTS
        /// <summary>
        /// Occurs when the dtrEnableButton is clicked.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void dtrEnableButton_Click(object sender, EventArgs e)
        {
            // Flips the line and reads the new value back, so the status text and button colour
            // both show the state the port actually holds.
            _port.DtrEnable = !_port.DtrEnable;
            updateStatusMessage("DTR Enabled: " + _port.DtrEnable);

            if (_port.DtrEnable)
                dtrEnableButton.BackColor = Color.Lime;
            else
                dtrEnableButton.BackColor = Control.DefaultBackColor;
        }

        /// <summary>
        /// Occurs when the rtsEnableButton is clicked.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void rtsEnableButton_Click(object sender, EventArgs e)
        {
            // Same toggle pattern as DTR, for the RTS output line.
            _port.RtsEnable = !_port.RtsEnable;
            updateStatusMessage("RTS Enabled: " + _port.RtsEnable);

            if (_port.RtsEnable)
                rtsEnableButton.BackColor = Color.Lime;
            else
                rtsEnableButton.BackColor = Control.DefaultBackColor;
        }

        //Port Events
        /// <summary>
        /// Occurs when the pins change their state.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void _port_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            // Only spawns work when CTS or DSR differs from the stored levels, so PinChanged
            // events for other pins such as ring or break are ignored.
            if (_ctsDsrStates[0] != _port.CtsHolding || _ctsDsrStates[1] != _port.DsrHolding)
            {
                // Invoke blocks until the UI thread runs the handlers, so doing it on this extra
                // thread keeps the port's event thread from waiting on the UI.
                pinStateChangedThread = new Thread(new ThreadStart(onPinChanged));
                pinStateChangedThread.Start();
            }
        }

        /// <summary>
        /// Occurs when any of the pins change their state.
        /// </summary>
        private void onPinChanged()
        {
            // Called from the worker thread, this takes the Invoke branch; the invoked list then
            // calls onPinChanged again on the UI thread, where the else branch does the work.
            if (debugTextBox.InvokeRequired)
            {
                // Runs the whole pin list, so updateButtons also runs on the UI thread after this
                // method's second pass.
                Invoke(_pinChangedHandlers);
            }
            else
            {
                if (_ctsDsrStates[0] != _port.CtsHolding)
                {
                    // ForeColor applies to all text in the box, and nothing in this form sets it
                    // back to Lime, so after the first pin change the whole terminal stays light
                    // blue.
                    debugTextBox.ForeColor = Color.LightBlue;
                    // Storing the new level means a repeated event with the same CTS level finds
                    // no difference and logs nothing.
                    _ctsDsrStates[0] = _port.CtsHolding;

                    if (DebugMode == debugTerminalMode.verbose)
                        updateDebugTextBox("CTS changed to: " + _port.CtsHolding);
                }

                if (_ctsDsrStates[1] != _port.DsrHolding)
                {
                    debugTextBox.ForeColor = Color.LightBlue;
                    // DSR is checked independently, so an event that changed both pins produces
                    // two verbose lines.
                    _ctsDsrStates[1] = _port.DsrHolding;

                    if (DebugMode == debugTerminalMode.verbose)
                        updateDebugTextBox("DSR changed to: " + _port.DsrHolding);
                }
            }
        }

        /// <summary>
        /// Occurs when the data is received.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void _port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Pausing 100 ms gives bytes still arriving time to reach the input buffer, so one
            // ReadExisting tends to collect a burst instead of a single byte.
            Thread.Sleep(100);
            // Each read is kept in a local and stored in the field on the UI thread just before
            // the handlers run, so every chunk is shown with its own data.
            string data = _port.ReadExisting();

            // Invoke is synchronous, so the wait for the UI thread happens on this new thread
            // rather than on the port's event thread.
            receiveDataThread = new Thread(() => Invoke((MethodInvoker)delegate
            {
                _serialData = data;
                // Invoked as a delegate with no null check, so it relies on the list never being
                // empty; the constructor's onReceiveData keeps at least one entry while
                // subscribers unhook only their own.
                _receiveDataHandlers();
            }));
            receiveDataThread.Start();
        }

        /// <summary>
        /// Occurs when data is received.
        /// </summary>
        private void onReceiveData()
        {
            // From _port_DataReceived this already runs on the UI thread, so this branch is only
            // for callers on other threads.
            if (debugTextBox.InvokeRequired)
            {
                Invoke(_receiveDataHandlers);
            }
            else
            {
                rxToolStripStatusLabel.BackColor = Color.Lime;
                // Starting the 200 ms timer turns the RX label back to red after the flash.
                resetRXImageTimer.Enabled = true;

                // Quiet shows the raw chunk, verbose prefixes it with "Received: ", and silent
                // shows nothing; each chunk gets its own line, so "AB" then "C" appears as two
                // lines.
                if (DebugMode == debugTerminalMode.quiet)
                    updateDebugTextBox(_serialData);

                if (DebugMode == debugTerminalMode.verbose)
                    updateDebugTextBox("Received: " + _serialData);
            }
        }

        //Debug Terminal Mode
        /// <summary>
        /// Occurs when a debug terminal mode radio button is clicked.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void silentRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on the button losing its check as well as the one gaining it,
            // so the handler ignores the sender and scans the group for whichever button is now
            // checked.
            foreach (Control c in debugTerminalModeGroupBox.Controls)
            {
                if (c is RadioButton && ((RadioButton)c).Checked)
                {
                    // Matches on the button captions set in InitializeComponent; a caption outside
                    // these three leaves the mode unchanged.
                    switch (c.Text)
                    {
                        case "Silent":
                            _debugMode = debugTerminalMode.silent;
                            break;

                        case "Quiet":
                            _debugMode = debugTerminalMode.quiet;
                            break;

                        case "Verbose":
                            _debugMode = debugTerminalMode.verbose;
                            break;

                        default:
                            break;
                    }
                }
            }

            // When leaving verbose, _debugMode has already changed, so this message is not echoed
            // to the terminal; when entering verbose it is.
            updateStatusMessage("Terminal mode set to: " + _debugMode);
        }

        /// <summary>
        /// Updates the debug text box.
        /// </summary>
        /// <param name="message">The message to update with.</param>
        private void updateDebugTextBox(string message)
        {
            // Always appends CRLF, so each message occupies its own line regardless of what the
            // text ends with.
            debugTextBox.AppendText(message + "\r\n");
        }

        /// <summary>
        /// Clears the debug text box.
        /// </summary>
        public void clearDebugTextBox()
        {
            // The Clear button handler below clears without this status update.
            debugTextBox.Clear();
            updateStatusMessage("Cleared debug text box");
        }

        /// <summary>
        /// Update the status message.
        /// </summary>
        /// <param name="update">The status message to update.</param>
        public void updateStatusMessage(string update)
        {
            // The status bar label and the Status property always hold the same text.
            _statusString = update;
            toolStripStatusLabel.Text = update;

            // Only verbose mode copies status messages into the terminal.
            if (_debugMode == debugTerminalMode.verbose)
                updateDebugTextBox(update);
        }

        /// <summary>
        /// Updates the port settings.
        /// </summary>
        public void updatePortSettings()
        {
            //Bits Per Second
            for (int i = 0; i < bitsPerSecondComboBox.Items.Count; i++)
            {
                // Matches by text, for example a BaudRate of 9600 becomes "9600" and selects index
                // 11; a value with no item, such as 250000, leaves the previous selection in
                // place.
                if (bitsPerSecondComboBox.Items[i].ToString() == _port.BaudRate.ToString())
                    bitsPerSecondComboBox.SelectedIndex = i;
            }

            //Data Bits
            for (int i = 0; i < dataBitsComboBox.Items.Count; i++)
            {
                // Same text match, for example DataBits 8 selects "8" at index 3.
                if (dataBitsComboBox.Items[i].ToString() == _port.DataBits.ToString())
                    dataBitsComboBox.SelectedIndex = i;
            }

            //Parity
            for (int i = 0; i < parityComboBox.Items.Count; i++)
            {
                // Relies on the enum names, so Parity.None selects "None" at index 2 even though
                // items are not in enum order.
                if (parityComboBox.Items[i].ToString() == _port.Parity.ToString())
                    parityComboBox.SelectedIndex = i;
            }

            //Stop Bits
            for (int i = 0; i < stopBitsComboBox.Items.Count; i++)
            {
                // StopBits.OnePointFive matches "OnePointFive" at index 2; StopBits.None has no
                // item and selects nothing.
                if (stopBitsComboBox.Items[i].ToString() == _port.StopBits.ToString())
                    stopBitsComboBox.SelectedIndex = i;
            }

            //Flow Control
            for (int i = 0; i < flowControlComboBox.Items.Count; i++)
            {
                // Handshake names match the four flow-control items exactly, so every Handshake
                // value finds an item.
                if (flowControlComboBox.Items[i].ToString() == _port.Handshake.ToString())
                    flowControlComboBox.SelectedIndex = i;
            }
        }

        #region Port Settings
        //Settings Mutators
        /// <summary>
        /// Occurs when the selected bits per second changes.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void bitsPerSecondComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every baud item is a numeric string, so Parse succeeds for any selection from the
            // list.
            _port.BaudRate = Int32.Parse(bitsPerSecondComboBox.SelectedItem.ToString());
        }

        /// <summary>
        /// Occurs when the selected data bits changes.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void dataBitsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The port takes the parsed number directly, so choosing "5" sets five data bits.
            _port.DataBits = Int32.Parse(dataBitsComboBox.SelectedItem.ToString());
        }

        /// <summary>
        /// Occurs when the selected parity changes.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void parityComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Case strings mirror the combo items; anything else, such as text not in the list,
            // leaves Parity as it was.
            switch (parityComboBox.SelectedItem.ToString())
            {
                case "Even":
                    _port.Parity = Parity.Even;
                    break;

                case "Mark":
                    _port.Parity = Parity.Mark;
                    break;

                case "None":
                    _port.Parity = Parity.None;
                    break;

                case "Odd":
                    _port.Parity = Parity.Odd;
                    break;

                case "Space":
                    _port.Parity = Parity.Space;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Occurs when the selected stop bits changes.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void stopBitsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Translates the caption back to the StopBits enum; unmatched text keeps the current
            // setting.
            switch (stopBitsComboBox.SelectedItem.ToString())
            {
                case "One":
                    _port.StopBits = StopBits.One;
                    break;

                case "OnePointFive":
                    _port.StopBits = StopBits.OnePointFive;
                    break;

                case "Two":
                    _port.StopBits = StopBits.Two;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Occurs when the selected flow control changes.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void flowControlComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen Handshake also affects updateButtons, which leaves the RTS button
            // untouched under the two RTS-based modes.
            switch (flowControlComboBox.SelectedItem.ToString())
            {
                case "None":
                    _port.Handshake = Handshake.None;
                    break;

                case "RequestToSend":
                    _port.Handshake = Handshake.RequestToSend;
                    break;

                case "RequestToSendXOnXOff":
                    _port.Handshake = Handshake.RequestToSendXOnXOff;
                    break;

                case "XOnXOff":
                    _port.Handshake = Handshake.XOnXOff;
                    break;

                default:
                    break;
            }
        }
        #endregion

        //Transmit
        /// <summary>
        /// Occurs when the sendDataButton is clicked.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void sendDataButton_Click(object sender, EventArgs e)
        {
            // The TX label turns lime before transmit checks the port; on a closed port no timer
            // starts, so it stays lime until a later send on an open port.
            txToolStripStatusLabel.BackColor = Color.Lime;
            // Sends the box text exactly as typed, with no line ending added.
            transmit(clipboardTextBox.Text);
        }

        /// <summary>
        /// Writes data to the serial port.
        /// </summary>
        /// <param name="data">The data to write.</param>
        public void transmit(string data)
        {
            // Writing to a closed port would throw, so a send while closed does nothing.
            if (_port.IsOpen)
            {
                // Converts the text with the port's Encoding and writes it synchronously on the UI
                // thread.
                _port.Write(data);

                if (_debugMode == debugTerminalMode.verbose)
                    updateDebugTextBox("Sent: " + data);

                // Restarts the 200 ms flash of the TX label.
                resetTXImageTimer.Enabled = true;
            }
        }

        #region Component Ticks
        /// <summary>
        /// Occurs when the resetTXImageTimer ticks.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void resetTXImageTimer_Tick(object sender, EventArgs e)
        {
            // One tick ends the flash: the label returns to red and the timer stops until the next
            // transmit.
            txToolStripStatusLabel.BackColor = Color.Red;
            resetTXImageTimer.Enabled = false;
        }

        /// <summary>
        /// Occurs when the resetRXImageTimer ticks.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void resetRXImageTimer_Tick(object sender, EventArgs e)
        {
            // Mirrors the TX reset for the RX label, which onReceiveData turns lime on each chunk.
            rxToolStripStatusLabel.BackColor = Color.Red;
            resetRXImageTimer.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Occurs when the clearDebugTerminalButton is clicked.
        /// </summary>
        /// <param name="sender">Object which Invokes</param>
        /// <param name="e">Event Passed</param>
        private void clearDebugTerminalButton_Click(object sender, EventArgs e)
        {
            // Clears the terminal without touching the status bar, unlike clearDebugTextBox.
            debugTextBox.Clear();
        }

        /// <summary>
        /// Disposes of the form.
        /// </summary>
        /// <param name="disposing">Disposal by client.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes _port and both timers, since InitializeComponent
            // created them with this container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the Windows Form Controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.debugTextBox = new System.Windows.Forms.TextBox();
            this._port = new System.IO.Ports.SerialPort(this.components);
            this.comPortSelectionComboBox = new System.Windows.Forms.ComboBox();
            this.openPortButton = new System.Windows.Forms.Button();
            this.dtrEnableButton = new System.Windows.Forms.Button();
            this.rtsEnableButton = new System.Windows.Forms.Button();
            this.ctsHoldingButton = new System.Windows.Forms.Button();
            this.dsrHoldingButton = new System.Windows.Forms.Button();
            this.debugTerminalModeGroupBox = new System.Windows.Forms.GroupBox();
            this.verboseRadioButton = new System.Windows.Forms.RadioButton();
            this.quietRadioButton = new System.Windows.Forms.RadioButton();
            this.silentRadioButton = new System.Windows.Forms.RadioButton();
            this.bitsPerSecondComboBox = new System.Windows.Forms.ComboBox();
            this.portSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.flowControlComboBox = new System.Windows.Forms.ComboBox();
            this.flowControlLabel = new System.Windows.Forms.Label();
            this.stopBitsComboBox = new System.Windows.Forms.ComboBox();
            this.stopBitsLabel = new System.Windows.Forms.Label();
            this.parityComboBox = new System.Windows.Forms.ComboBox();
            this.parityLabel = new System.Windows.Forms.Label();
            this.dataBitsComboBox = new System.Windows.Forms.ComboBox();
            this.dataBitsLabel = new System.Windows.Forms.Label();
            this.bitsPerSecondLabel = new System.Windows.Forms.Label();
            this.clipboardTextBox = new System.Windows.Forms.TextBox();
            this.resetTXImageTimer = new System.Windows.Forms.Timer(this.components);
            this.resetRXImageTimer = new System.Windows.Forms.Timer(this.components);
            this.sendDataButton = new System.Windows.Forms.Button();
            this.clearDebugTerminalButton = new System.Windows.Forms.Button();
            this.RS232PortStatusStrip = new System.Windows.Forms.StatusStrip();
            this.rxToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.txToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.debugTerminalModeGroupBox.SuspendLayout();
            this.portSettingsGroupBox.SuspendLayout();
            this.RS232PortStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // debugTextBox
            // 
            this.debugTextBox.AcceptsReturn = true;
            this.debugTextBox.AcceptsTab = true;
            this.debugTextBox.BackColor = System.Drawing.Color.Black;
            this.debugTextBox.Font = new System.Drawing.Font("Lucida Console", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.debugTextBox.ForeColor = System.Drawing.Color.Lime;
            this.debugTextBox.Location = new System.Drawing.Point(165, 13);
            this.debugTextBox.Multiline = true;
            this.debugTextBox.Name = "debugTextBox";
            this.debugTextBox.ReadOnly = true;
            this.debugTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.debugTextBox.Size = new System.Drawing.Size(615, 400);
            this.debugTextBox.TabIndex = 0;
            this._port.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this._port_DataReceived);
            this._port.PinChanged += new System.IO.Ports.SerialPinChangedEventHandler(this._port_PinChanged);
            // 
            // comPortSelectionComboBox
            // 
            this.comPortSelectionComboBox.FormattingEnabled = true;
            this.comPortSelectionComboBox.Location = new System.Drawing.Point(12, 12);
            this.comPortSelectionComboBox.Name = "comPortSelectionComboBox";
            this.comPortSelectionComboBox.Size = new System.Drawing.Size(148, 21);
            this.comPortSelectionComboBox.TabIndex = 1;
            this.comPortSelectionComboBox.SelectedIndexChanged += new System.EventHandler(this.comPortSelectionComboBox_SelectedIndexChanged);
            // 
            // openPortButton
            // 
            this.openPortButton.Enabled = false;
            this.openPortButton.Location = new System.Drawing.Point(12, 41);
            this.openPortButton.Name = "openPortButton";
            this.openPortButton.Size = new System.Drawing.Size(147, 23);
            this.openPortButton.TabIndex = 2;
            this.openPortButton.Text = "Open Port";
            this.openPortButton.UseVisualStyleBackColor = true;
            this.openPortButton.Click += new System.EventHandler(this.openPortButton_Click);
            // 
            // dtrEnableButton
            // 
            this.dtrEnableButton.Enabled = false;
            this.dtrEnableButton.Location = new System.Drawing.Point(12, 71);
            this.dtrEnableButton.Name = "dtrEnableButton";
            this.dtrEnableButton.Size = new System.Drawing.Size(147, 23);
            this.dtrEnableButton.TabIndex = 3;
            this.dtrEnableButton.Text = "DTR Enable";
            this.dtrEnableButton.UseVisualStyleBackColor = true;
            this.dtrEnableButton.Click += new System.EventHandler(this.dtrEnableButton_Click);
            // 
            // rtsEnableButton
            // 
            this.rtsEnableButton.Enabled = false;
            this.rtsEnableButton.Location = new System.Drawing.Point(12, 101);
            this.rtsEnableButton.Name = "rtsEnableButton";
            this.rtsEnableButton.Size = new System.Drawing.Size(147, 23);
            this.rtsEnableButton.TabIndex = 4;
            this.rtsEnableButton.Text = "RTS Enable";
            this.rtsEnableButton.UseVisualStyleBackColor = true;
            this.rtsEnableButton.Click += new System.EventHandler(this.rtsEnableButton_Click);
            // 
            // ctsHoldingButton
            // 
            this.ctsHoldingButton.Enabled = false;
            this.ctsHoldingButton.Location = new System.Drawing.Point(12, 131);
            this.ctsHoldingButton.Name = "ctsHoldingButton";
            this.ctsHoldingButton.Size = new System.Drawing.Size(147, 23);
            this.ctsHoldingButton.TabIndex = 5;
            this.ctsHoldingButton.Text = "CTS Holding";
            this.ctsHoldingButton.UseVisualStyleBackColor = true;
            // 
            // dsrHoldingButton
            // 
            this.dsrHoldingButton.Enabled = false;
            this.dsrHoldingButton.Location = new System.Drawing.Point(12, 161);
            this.dsrHoldingButton.Name = "dsrHoldingButton";
            this.dsrHoldingButton.Size = new System.Drawing.Size(147, 23);
            this.dsrHoldingButton.TabIndex = 6;
            this.dsrHoldingButton.Text = "DSR Holding";
            this.dsrHoldingButton.UseVisualStyleBackColor = true;
            // 
            // debugTerminalModeGroupBox
            // 
            this.debugTerminalModeGroupBox.Controls.Add(this.verboseRadioButton);
            this.debugTerminalModeGroupBox.Controls.Add(this.quietRadioButton);
            this.debugTerminalModeGroupBox.Controls.Add(this.silentRadioButton);
            this.debugTerminalModeGroupBox.Location = new System.Drawing.Point(12, 419);
            this.debugTerminalModeGroupBox.Name = "debugTerminalModeGroupBox";
            this.debugTerminalModeGroupBox.Size = new System.Drawing.Size(147, 89);
            this.debugTerminalModeGroupBox.TabIndex = 8;
            this.debugTerminalModeGroupBox.TabStop = false;
            this.debugTerminalModeGroupBox.Text = "Debug Terminal Mode";
            // 
            // verboseRadioButton
            // 
            this.verboseRadioButton.AutoSize = true;
            this.verboseRadioButton.Location = new System.Drawing.Point(7, 68);
            this.verboseRadioButton.Name = "verboseRadioButton";
            this.verboseRadioButton.Size = new System.Drawing.Size(64, 17);
            this.verboseRadioButton.TabIndex = 2;
            this.verboseRadioButton.Text = "Verbose";
            this.verboseRadioButton.UseVisualStyleBackColor = true;
            this.verboseRadioButton.CheckedChanged += new System.EventHandler(this.silentRadioButton_CheckedChanged);
            // 
            // quietRadioButton
            // 
            this.quietRadioButton.AutoSize = true;
            this.quietRadioButton.Checked = true;
            this.quietRadioButton.Location = new System.Drawing.Point(7, 44);
            this.quietRadioButton.Name = "quietRadioButton";
            this.quietRadioButton.Size = new System.Drawing.Size(50, 17);
            this.quietRadioButton.TabIndex = 1;
            this.quietRadioButton.TabStop = true;
            this.quietRadioButton.Text = "Quiet";
            this.quietRadioButton.UseVisualStyleBackColor = true;
            this.quietRadioButton.CheckedChanged += new System.EventHandler(this.silentRadioButton_CheckedChanged);
            // 
            // silentRadioButton
            // 
            this.silentRadioButton.AutoSize = true;
            this.silentRadioButton.Location = new System.Drawing.Point(7, 20);
            this.silentRadioButton.Name = "silentRadioButton";
            this.silentRadioButton.Size = new System.Drawing.Size(51, 17);
            this.silentRadioButton.TabIndex = 0;
            this.silentRadioButton.Text = "Silent";
            this.silentRadioButton.UseVisualStyleBackColor = true;
            this.silentRadioButton.CheckedChanged += new System.EventHandler(this.silentRadioButton_CheckedChanged);
            // 
            // bitsPerSecondComboBox
            // 
            this.bitsPerSecondComboBox.FormattingEnabled = true;
            this.bitsPerSecondComboBox.Items.AddRange(new object[] {
            "75",
            "110",
            "134",
            "150",
            "300",
            "600",
            "1200",
            "1800",
            "2400",
            "4800",
            "7200",
            "9600",
            "14400",
            "19200",
            "38400",
            "57600",
            "115200",
            "128000"});
            this.bitsPerSecondComboBox.Location = new System.Drawing.Point(6, 32);
            this.bitsPerSecondComboBox.Name = "bitsPerSecondComboBox";
            this.bitsPerSecondComboBox.Size = new System.Drawing.Size(121, 21);
            this.bitsPerSecondComboBox.TabIndex = 9;
            this.bitsPerSecondComboBox.SelectedIndexChanged += new System.EventHandler(this.bitsPerSecondComboBox_SelectedIndexChanged);
            // 
            // portSettingsGroupBox
            // 
            this.portSettingsGroupBox.Controls.Add(this.flowControlComboBox);
            this.portSettingsGroupBox.Controls.Add(this.flowControlLabel);
            this.portSettingsGroupBox.Controls.Add(this.stopBitsComboBox);
            this.portSettingsGroupBox.Controls.Add(this.stopBitsLabel);
            this.portSettingsGroupBox.Controls.Add(this.parityComboBox);
            this.portSettingsGroupBox.Controls.Add(this.parityLabel);
            this.portSettingsGroupBox.Controls.Add(this.dataBitsComboBox);
            this.portSettingsGroupBox.Controls.Add(this.dataBitsLabel);
            this.portSettingsGroupBox.Controls.Add(this.bitsPerSecondLabel);
            this.portSettingsGroupBox.Controls.Add(this.bitsPerSecondComboBox);
            this.portSettingsGroupBox.Location = new System.Drawing.Point(12, 191);
            this.portSettingsGroupBox.Name = "portSettingsGroupBox";
            this.portSettingsGroupBox.Size = new System.Drawing.Size(146, 222);
            this.portSettingsGroupBox.TabIndex = 10;
            this.portSettingsGroupBox.TabStop = false;
            this.portSettingsGroupBox.Text = "Port Settings";
            // 
            // flowControlComboBox
            // 
            this.flowControlComboBox.FormattingEnabled = true;
            this.flowControlComboBox.Items.AddRange(new object[] {
            "None",
            "RequestToSend",
            "RequestToSendXOnXOff",
            "XOnXOff"});
            this.flowControlComboBox.Location = new System.Drawing.Point(6, 192);
            this.flowControlComboBox.Name = "flowControlComboBox";
            this.flowControlComboBox.Size = new System.Drawing.Size(121, 21);
            this.flowControlComboBox.TabIndex = 18;
            this.flowControlComboBox.SelectedIndexChanged += new System.EventHandler(this.flowControlComboBox_SelectedIndexChanged);
            // 
            // flowControlLabel
            // 
            this.flowControlLabel.AutoSize = true;
            this.flowControlLabel.Location = new System.Drawing.Point(6, 176);
            this.flowControlLabel.Name = "flowControlLabel";
            this.flowControlLabel.Size = new System.Drawing.Size(65, 13);
            this.flowControlLabel.TabIndex = 17;
            this.flowControlLabel.Text = "Flow Control";
            // 
            // stopBitsComboBox
            // 
            this.stopBitsComboBox.FormattingEnabled = true;
            this.stopBitsComboBox.Items.AddRange(new object[] {
            "One",
            "Two",
            "OnePointFive"});
            this.stopBitsComboBox.Location = new System.Drawing.Point(6, 152);
            this.stopBitsComboBox.Name = "stopBitsComboBox";
            this.stopBitsComboBox.Size = new System.Drawing.Size(121, 21);
            this.stopBitsComboBox.TabIndex = 16;
            this.stopBitsComboBox.SelectedIndexChanged += new System.EventHandler(this.stopBitsComboBox_SelectedIndexChanged);
            // 
            // stopBitsLabel
            // 
            this.stopBitsLabel.AutoSize = true;
            this.stopBitsLabel.Location = new System.Drawing.Point(6, 136);
            this.stopBitsLabel.Name = "stopBitsLabel";
            this.stopBitsLabel.Size = new System.Drawing.Size(49, 13);
            this.stopBitsLabel.TabIndex = 15;
            this.stopBitsLabel.Text = "Stop Bits";
            // 
            // parityComboBox
            // 
            this.parityComboBox.FormattingEnabled = true;
            this.parityComboBox.Items.AddRange(new object[] {
            "Even",
            "Odd",
            "None",
            "Mark",
            "Space"});
            this.parityComboBox.Location = new System.Drawing.Point(6, 112);
            this.parityComboBox.Name = "parityComboBox";
            this.parityComboBox.Size = new System.Drawing.Size(121, 21);
            this.parityComboBox.TabIndex = 14;
            this.parityComboBox.SelectedIndexChanged += new System.EventHandler(this.parityComboBox_SelectedIndexChanged);
            // 
            // parityLabel
            // 
            this.parityLabel.AutoSize = true;
            this.parityLabel.Location = new System.Drawing.Point(6, 96);
            this.parityLabel.Name = "parityLabel";
            this.parityLabel.Size = new System.Drawing.Size(33, 13);
            this.parityLabel.TabIndex = 13;
            this.parityLabel.Text = "Parity";
            // 
            // dataBitsComboBox
            // 
            this.dataBitsComboBox.FormattingEnabled = true;
            this.dataBitsComboBox.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
            this.dataBitsComboBox.Location = new System.Drawing.Point(6, 72);
            this.dataBitsComboBox.Name = "dataBitsComboBox";
            this.dataBitsComboBox.Size = new System.Drawing.Size(121, 21);
            this.dataBitsComboBox.TabIndex = 12;
            this.dataBitsComboBox.SelectedIndexChanged += new System.EventHandler(this.dataBitsComboBox_SelectedIndexChanged);
            // 
            // dataBitsLabel
            // 
            this.dataBitsLabel.AutoSize = true;
            this.dataBitsLabel.Location = new System.Drawing.Point(6, 56);
            this.dataBitsLabel.Name = "dataBitsLabel";
            this.dataBitsLabel.Size = new System.Drawing.Size(50, 13);
            this.dataBitsLabel.TabIndex = 11;
            this.dataBitsLabel.Text = "Data Bits";
            // 
            // bitsPerSecondLabel
            // 
            this.bitsPerSecondLabel.AutoSize = true;
            this.bitsPerSecondLabel.Location = new System.Drawing.Point(6, 16);
            this.bitsPerSecondLabel.Name = "bitsPerSecondLabel";
            this.bitsPerSecondLabel.Size = new System.Drawing.Size(83, 13);
            this.bitsPerSecondLabel.TabIndex = 10;
            this.bitsPerSecondLabel.Text = "Bits Per Second";
            // 
            // clipboardTextBox
            // 
            this.clipboardTextBox.AcceptsReturn = true;
            this.clipboardTextBox.AcceptsTab = true;
            this.clipboardTextBox.Location = new System.Drawing.Point(165, 419);
            this.clipboardTextBox.Multiline = true;
            this.clipboardTextBox.Name = "clipboardTextBox";
            this.clipboardTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.clipboardTextBox.Size = new System.Drawing.Size(615, 118);
            this.clipboardTextBox.TabIndex = 0;
            // 
            // resetTXImageTimer
            // 
            this.resetTXImageTimer.Interval = 200;
            this.resetTXImageTimer.Tick += new System.EventHandler(this.resetTXImageTimer_Tick);
            // 
            // resetRXImageTimer
            // 
            this.resetRXImageTimer.Interval = 200;
            this.resetRXImageTimer.Tick += new System.EventHandler(this.resetRXImageTimer_Tick);
            // 
            // sendDataButton
            // 
            this.sendDataButton.Location = new System.Drawing.Point(76, 514);
            this.sendDataButton.Name = "sendDataButton";
            this.sendDataButton.Size = new System.Drawing.Size(82, 23);
            this.sendDataButton.TabIndex = 1;
            this.sendDataButton.Text = "Send";
            this.sendDataButton.UseVisualStyleBackColor = true;
            this.sendDataButton.Click += new System.EventHandler(this.sendDataButton_Click);
            // 
            // clearDebugTerminalButton
            // 
            this.clearDebugTerminalButton.Location = new System.Drawing.Point(12, 514);
            this.clearDebugTerminalButton.Name = "clearDebugTerminalButton";
            this.clearDebugTerminalButton.Size = new System.Drawing.Size(58, 23);
            this.clearDebugTerminalButton.TabIndex = 11;
            this.clearDebugTerminalButton.Text = "Clear";
            this.clearDebugTerminalButton.UseVisualStyleBackColor = true;
            this.clearDebugTerminalButton.Click += new System.EventHandler(this.clearDebugTerminalButton_Click);
            // 
            // RS232PortStatusStrip
            // 
            this.RS232PortStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rxToolStripStatusLabel,
            this.txToolStripStatusLabel,
            this.toolStripStatusLabel});
            this.RS232PortStatusStrip.Location = new System.Drawing.Point(0, 551);
            this.RS232PortStatusStrip.Name = "RS232PortStatusStrip";
            this.RS232PortStatusStrip.Size = new System.Drawing.Size(792, 22);
            this.RS232PortStatusStrip.TabIndex = 12;
            this.RS232PortStatusStrip.Text = "statusStrip1";
            // 
            // rxToolStripStatusLabel
            // 
            this.rxToolStripStatusLabel.BackColor = System.Drawing.Color.Red;
            this.rxToolStripStatusLabel.Name = "rxToolStripStatusLabel";
            this.rxToolStripStatusLabel.Size = new System.Drawing.Size(22, 17);
            this.rxToolStripStatusLabel.Text = "RX";
            // 
            // txToolStripStatusLabel
            // 
            this.txToolStripStatusLabel.BackColor = System.Drawing.Color.Red;
            this.txToolStripStatusLabel.Name = "txToolStripStatusLabel";
            this.txToolStripStatusLabel.Size = new System.Drawing.Size(21, 17);
            this.txToolStripStatusLabel.Text = "TX";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(13, 17);
            this.toolStripStatusLabel.Text = "0";
            // 
            // RS232MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Controls.Add(this.RS232PortStatusStrip);
            this.Controls.Add(this.clearDebugTerminalButton);
            this.Controls.Add(this.portSettingsGroupBox);
            this.Controls.Add(this.debugTextBox);
            this.Controls.Add(this.debugTerminalModeGroupBox);
            this.Controls.Add(this.sendDataButton);
            this.Controls.Add(this.comPortSelectionComboBox);
            this.Controls.Add(this.clipboardTextBox);
            this.Controls.Add(this.rtsEnableButton);
            this.Controls.Add(this.openPortButton);
            this.Controls.Add(this.ctsHoldingButton);
            this.Controls.Add(this.dsrHoldingButton);
            this.Controls.Add(this.dtrEnableButton);
            this.Name = "RS232MainForm";
            this.Text = "RS232 Main";
            this.debugTerminalModeGroupBox.ResumeLayout(false);
            this.debugTerminalModeGroupBox.PerformLayout();
            this.portSettingsGroupBox.ResumeLayout(false);
            this.portSettingsGroupBox.PerformLayout();
            this.RS232PortStatusStrip.ResumeLayout(false);
            this.RS232PortStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Delegagte Class
        /// </summary>
        public delegate void pinChangedEventHandler();

        /// <summary>
        /// Delegate Class
        /// </summary>
        public delegate void receiveDataEventHandler();

        /// <summary>
        /// Declaration Of The Enum debugTerminalMode.
        /// </summary>
        public enum debugTerminalMode
        {
            /// <summary>
            /// Show no data except for specified debug messages in code.
            /// </summary>
            silent,

            /// <summary>
            /// Show incoming data.
            /// </summary>
            quiet,

            /// <summary>
            /// Show everything about any data sent or received, or port stats.
            /// </summary>
            verbose
        }
    }
}
