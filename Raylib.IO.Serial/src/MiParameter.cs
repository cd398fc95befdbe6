/*
 * Decodes text replies from a measuring box and its numbered heads into the fields of a MiBox and
 * a MiHeads collection. The constructor builds an ordered table that ties each command prefix to a
 * handler. ProcessAnswer strips an optional one- or two-digit head address into headAddr, then
 * passes the rest of the frame to the first row whose prefix it starts with. Handlers cut that
 * prefix off and convert the value, usually after swapping the device's point for the current
 * culture's decimal separator, then write it to box or to the head found through headAddr; most
 * conversion failures are rethrown as MiAnswerErrorException. Burst lines are split into tokens
 * that each go back through ProcessAnswer, and CommandDescription turns the table into readable
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Raylib.IO.Serial
{
    /// <summary>
    /// Handlers read headAddr, which only ProcessAnswer sets right before it calls them, so a
    /// handler reached any other way would act on whichever head the previous frame named.
    /// </summary>
    public class MiParameter
    {
        /// <summary>
        /// One table row: cmd is the prefix matched at the start of the frame and hGet decodes the
        /// reply. modbusRTUcmd, hint and example are read only by CommandDescription. As a struct,
        /// each row is boxed when added to the ArrayList and copied out again by foreach.
        /// </summary>
        private struct cmdEntry
        {
            public string cmd;
            /// <summary>
            /// Every addCmd call in CreateCommandList passes 0 here, so CommandDescription prints
            /// 0x0000 for every row.
            /// </summary>
            public int    modbusRTUcmd;
            public HandleCmdAnswer hGet;
            public string hint;
            public string example;
        }
        /// <summary>
        /// Handler signature: c is the matched row and frame begins at the command itself, with any
        /// head address already removed, so c.cmd.Length is the index where the value starts.
        /// </summary>
        private delegate void HandleCmdAnswer(cmdEntry c, string frame);

        /// <summary>
        /// Rows are kept in the order addCmd added them; ProcessAnswer scans in that order and
        /// stops at the first prefix match, so the order decides which handler wins.
        /// </summary>
        private ArrayList cmds = new ArrayList();
        /// <summary>
        /// Head address of the frame being decoded: the leading one or two digits of the frame, or
        /// 1 when it has none. Head handlers turn it into a list position with heads.IndexOf.
        /// </summary>
        private int headAddr;

        /// <summary>
        /// HC and HCR replies clear this list and refill it with the addresses they carry.
        /// </summary>
        public MiHeads heads;
        public MiBox box;
        /// <summary>
        /// Used here only to log a frame shorter than two characters.
        /// </summary>
        public LogFile lf;
        public int address;

        public MiParameter()
        {
            CreateCommandList();            
            heads   = new MiHeads();
            // Seeding head 1 matches the default headAddr of 1, so a reply without a head prefix
            // has a head to write to before any HC or HCR reply has arrived.
            heads.AddHead(1);
            box = new MiBox();
        }

        /// <summary>
        /// Appends without checking for a duplicate prefix; a duplicate added later could never be
        /// reached, because the earlier row matches first.
        /// </summary>
        private void addCmd(string aCmd, int aModbusRTUcmd, HandleCmdAnswer handleGet, string aHint, string aExample)
        {
            cmdEntry l;
            l = new cmdEntry();
            l.cmd        = aCmd;
            l.modbusRTUcmd = aModbusRTUcmd;
            l.hGet       = handleGet;
            l.hint       = aHint;
            l.example    = aExample;
            cmds.Add(l);
        }
              

        /// <summary>
        /// Where one prefix starts another, the longer prefix is added first. If "A" came before
        /// "AA", a reply "AA225" would go to Handle_A, which cuts one letter and tries to parse
        /// "A225", and the reply would end in MiAnswerErrorException instead of setting the hold
        /// time.
        /// </summary>
        private void CreateCommandList()
        {
            addCmd("$",      0, new HandleCmdAnswer(Handle_Dollar),      "Burst String Definition",                       "$=1T1I2T2IU   !$1T1I2T2IU");
            addCmd("AA",      0, new HandleCmdAnswer(Handle_AA), "Advanced Hold Avg Time",                               "1AA=225   !1AA225");
            addCmd("AC",      0, new HandleCmdAnswer(Handle_AC),  "Ambient Background Compensation Control",             "1AC=0   !1AC0");
            // "A" follows "AA" and "AC" so that those two are tried first.
            addCmd("A",      0, new HandleCmdAnswer(Handle_A),  "Ambient Background Compensation Temperature",         "1A=23   !1A23");
            addCmd("BR",      0, new HandleCmdAnswer(Handle_BR),        "Baudrate",                                           "BR=115200");            
            addCmd("BS",      0, new HandleCmdAnswer(Handle_BS),        "Head Burst Speed",                                   "?BS   !BS50000");
            addCmd("CC",      0, new HandleCmdAnswer(Handle_CC),        "Calibration Mode",                                    "CC=password   !CC");            
            addCmd("CFDT",      0, new HandleCmdAnswer(Handle_CFDT),        "Calibration Date Time",                               "CFDT=20110731   !CFDT20110731");
            addCmd("CFHT",      0, new HandleCmdAnswer(Handle_CFHT),        "Verify @ 80°C",                                  "CFHT=Tsource1 Tmeasure1 Tsource2 Tmeasure2  !CFLTTsource1 Tmeasure1 Tsource2 Tmeasure2");
            addCmd("CFLT",      0, new HandleCmdAnswer(Handle_CFLT),        "Verify @ 23°C",                                  "CFLT=Tsource1 Tmeasure1 Tsource2 Tmeasure2 Tsource3 Tmeasure3  !CFLTTsource1 Tmeasure1 Tsource2 Tmeasure2 Tsource3 Tmeasure3");
            addCmd("CM",      0, new HandleCmdAnswer(Handle_CM),        "Commmunication Module",                             "?CM   !CM1");            
            // "C" follows CC, CFDT, CFHT, CFLT and CM, which all begin with C.
            addCmd("C",      0, new HandleCmdAnswer(Handle_C),        "Advanced Hold Threshold",                             "?1C   !1C0300.0");
            addCmd("DG", 0, new HandleCmdAnswer(Handle_DG), "Device Temperature Gain",                     "1DG=0.00 !1DG0.00");
            addCmd("DH", 0, new HandleCmdAnswer(Handle_DH), "Delete Head",                                 "1DH   !1DH");
            addCmd("DLI",     0, new HandleCmdAnswer(Handle_DLI), "Log Interval",                                        "?DLI !DLI=1");
            // "DL" follows "DLI", otherwise a DLI reply would be parsed as DL with a stray "I" in
            // front of the number.
            addCmd("DL",      0, new HandleCmdAnswer(Handle_DL),      "Log State",                                         "?DL !DL=0");            
            addCmd("DO", 0, new HandleCmdAnswer(Handle_DO), "Device Temperature Offset",                   "1DO=0.0 !1DO0.00");
            addCmd("DS",      0, new HandleCmdAnswer(Handle_DS),        "Device Special",                                    "DS=RAY   !RAY");
            
            addCmd("ETV",      0, new HandleCmdAnswer(Handle_ETV),        "Get Ethernet FW version",                                    "?ETV      !ETV1.03");
            addCmd("EC", 0, new HandleCmdAnswer(Handle_EC), "Error Code",                                  "?EC   !EC85BC");
            addCmd("EM", 0, new HandleCmdAnswer(Handle_EM), "Extension Module, count of analog outputs",  "?EM   !EM0");
            addCmd("ES", 0, new HandleCmdAnswer(Handle_ES), "Emissivity Source",                           "1ES=I   !1ESI");
            addCmd("EP", 0, new HandleCmdAnswer(Handle_EP), "Emissivity Pointer",                          "EP=0   !EP0");
            addCmd("EV", 0, new HandleCmdAnswer(Handle_EV), "Preselected Emissivity Value",                "1EV=0.950   !1EV0.950");
            // "E" closes the E group, so ETV, EC, EM, ES, EP and EV are all tried before it.
            addCmd("E",       0, new HandleCmdAnswer(Handle_E),       "Emissivity",                                        "1E=0.954   !1E0.954");
            
            addCmd("FF",      0, new HandleCmdAnswer(Handle_FF),      "Flicker Filter",                                    "1FF=100   !1FF100");
            // "F" follows "FF" for the same prefix reason.
            addCmd("F",       0, new HandleCmdAnswer(Handle_F),       "Valley Hold Time",                                  "1F=100.2   !1F100.2");
            
            addCmd("GW", 0, new HandleCmdAnswer(Handle_GW), "Gateway Address",                             "?1GW   !1GW203.0.113.5");
            // "G" follows "GW".
            addCmd("G",       0, new HandleCmdAnswer(Handle_G),       "Average",                                           "1G=100.1   !1G100.1");
            
            addCmd("H1O",     0, new HandleCmdAnswer(Handle_H1O),         "High Range Out1",                                   "H1O=500   !H1O500");                        
            addCmd("H2O",     0, new HandleCmdAnswer(Handle_H2O),         "High Range Out2",                                   "H2O=500   !H2O500");            
            addCmd("H3O",     0, new HandleCmdAnswer(Handle_H3O),         "High Range Out3",                                   "H3O=500   !H3O500");            
            addCmd("H4O",      0, new HandleCmdAnswer(Handle_H4O), "High Range Out4",                                 "H4O=500   !H4O500");
            
            addCmd("HA",      0, new HandleCmdAnswer(Handle_HA),      "Head Address",                                      "1HA=2   !1HA2");            
            addCmd("HCR",      0, new HandleCmdAnswer(Handle_HCR), "Registated Heads",                                "?HCR   !HCR1 2 3 4");
            // "HC" follows "HCR"; in the other order an HCR reply would be read as HC with an "R"
            // token that fails conversion.
            addCmd("HC",      0, new HandleCmdAnswer(Handle_HC), "Connected Heads",                                  "?HC   !HC1 2 3");
            
            addCmd("HEC",     0, new HandleCmdAnswer(Handle_HEC), "Head Error Code",                                   "?HEC   !HEC00");
            addCmd("HI",      0, new HandleCmdAnswer(Handle_HI),      "Head Identifier",                                   "?1HI   !1HILT22");
            addCmd("HL", 0, new HandleCmdAnswer(Handle_HL), "Laser Mode",                                  "?1HL  !1HL1");
            addCmd("HN",      0, new HandleCmdAnswer(Handle_HN),      "Head Serial Number",                                "?1HN   !1HN10C0001B");
            addCmd("HPF",      0, new HandleCmdAnswer(Handle_HPF),      "Head Power Off",                                "HPF   !HPF");
            addCmd("HPN",      0, new HandleCmdAnswer(Handle_HPN),      "Head Power On",                                "HPN   !HPN");
            addCmd("HS",      0, new HandleCmdAnswer(Handle_HS),        "Head Special",                                      "?1HS   !1HSRAY");            
            addCmd("HV",      0, new HandleCmdAnswer(Handle_HV), "Head Version (Revision)",                          "?1HV   !1HV1.06");

            addCmd("IPU",      0, new HandleCmdAnswer(Handle_IPU),      "DHCP state",                                    "?IPU   !IPU0");
            addCmd("IP",      0, new HandleCmdAnswer(Handle_IP),      "IP Address",                                    "?1IP   !1IP203.0.113.5");
            // "I" follows "IPU" and "IP".
            addCmd("I",       0, new HandleCmdAnswer(Handle_I),       "Internal Temperature",                              "?1I   !1I024.5");            
            
            addCmd("J",   0, new HandleCmdAnswer(Handle_J), "Panel Lock",                                          "J=U   !JU");
            
            addCmd("KB", 0, new HandleCmdAnswer(Handle_KB), "Relay Mode",                                  "KB=0   !KB0");
            addCmd("KH", 0, new HandleCmdAnswer(Handle_KH), "Head Alarm Mode",                             "1KH=0   !1KH0");
            
            addCmd("L1O",     0, new HandleCmdAnswer(Handle_L1O),         "Low Range Out 1",                                   "L1O=100   !L1O100");                        
            addCmd("L2O",     0, new HandleCmdAnswer(Handle_L2O),         "Low Range Out 2",                                   "L2O=100   !L2O100");            
            addCmd("L3O",     0, new HandleCmdAnswer(Handle_L3O),         "Low Range Out 3",                                   "L3O=100   !L3O100");            
            addCmd("L4O",      0, new HandleCmdAnswer(Handle_L4O), "Low Range Out 4",                                 "L4O=100   !L4O100");
            
            addCmd("MAC",      0, new HandleCmdAnswer(Handle_MAC),        "MAC Address",                                    "?MAC   !MAC001d8d1000a3");
            
            addCmd("NM",      0, new HandleCmdAnswer(Handle_NM),        "Netmask Address",                                    "?NM   !NM203.0.113.5");
            
            addCmd("O1O",      0, new HandleCmdAnswer(Handle_O1O),        "Output 1 Source",                                    "?O1O   !O104T");
            addCmd("O2O",      0, new HandleCmdAnswer(Handle_O2O),        "Output 2 Source",                                    "?O2O   !O204T");
            addCmd("O3O",      0, new HandleCmdAnswer(Handle_O3O),        "Output 3 Source",                                    "?O2O   !O204T");
            addCmd("O4O",      0, new HandleCmdAnswer(Handle_O4O),        "Output 4 Source",                                    "?O2O   !O204T");
            
            addCmd("PNN",      0, new HandleCmdAnswer(Handle_PNN),      "Profinet Name",                                   "?PNN   !PNNcommbox");
            addCmd("PORT",      0, new HandleCmdAnswer(Handle_PORT),      "Port",                                   "?PORT   !PORT6363");
            // "P" follows "PNN" and "PORT".
            addCmd("P",       0, new HandleCmdAnswer(Handle_P),       "Peak Hold Time",                                    "1P=100.2   !1P100.2");
            addCmd("Q",       0, new HandleCmdAnswer(Handle_Q),       "Power",                                             "?1Q   !Q192348");            
            
            addCmd("RSE",      0, new HandleCmdAnswer(Handle_RSE),      "Reset Ethernet Module",                         "RSE   !RSE");
            
            // "R" follows "RSE".
            addCmd("R",       0, new HandleCmdAnswer(Handle_R),       "Power_Narrow",                                             "?1R   !R192348");            
            
            addCmd("SV",      0, new HandleCmdAnswer(Handle_SV),        "Preselected Setpoint Value",                                   "1SV=100.2   !1SV0100.2");            
            
            
            addCmd("TTI",      0, new HandleCmdAnswer(Handle_TTI),      "TCP time to live",                                "TTI=120   !TTI120");
            addCmd("TV",      0, new HandleCmdAnswer(Handle_TV),        "FTC Voltage",                                    "?TV1I !TV0.999");            
            // "T" follows "TTI" and "TV".
            addCmd("T",       0, new HandleCmdAnswer(Handle_T),       "Target Temperature",                                "?1T   !1T0546.5");
            
            addCmd("U",       0, new HandleCmdAnswer(Handle_U),       "Temperature Unit",                                  "?U   !UC");
            
            addCmd("V",       0, new HandleCmdAnswer(Handle_V),       "Poll/Burst mode",                                   "V=P   !VP");
            
            addCmd("WS",      0, new HandleCmdAnswer(Handle_WS),      "WebServer state",                                    "?WS   !WS0");            
            // "W" follows "WS".
            addCmd("W",      0, new HandleCmdAnswer(Handle_W),      "Burst Timer",                                    "?W   !W100");
            
            addCmd("X$",      0, new HandleCmdAnswer(Handle_XDollar),     "Burst String Contents",                             "?X$   !1T0539.5 1I026.9 2T0600.5 2I024.7 UC");                        
            addCmd("XA",      0, new HandleCmdAnswer(Handle_XA),      "Multidrop Address",                                 "001XA=002   001!XA002");            
            addCmd("XB",      0, new HandleCmdAnswer(Handle_XB),      "Device Lower Limit",                                             "?1XB   !1XB-040.0");            
            addCmd("XF",       0, new HandleCmdAnswer(Handle_XF), "Restore Factory Defaults",                         "XF   !XF");            
            addCmd("XG",      0, new HandleCmdAnswer(Handle_XG),      "Transmissivity",                                    "1XG=1.000   !XG1.000");            
            addCmd("XH",      0, new HandleCmdAnswer(Handle_XH),      "Device Upper Limit",                                             "?1XH   !1HX0800.0");            
            addCmd("XJ",      0, new HandleCmdAnswer(Handle_XJ),      "Box Temperature",                                   "?XJ   !XJ025.7");            
            addCmd("XN",      0, new HandleCmdAnswer(Handle_XN),      "FTC3 Trigger/Hold",                             "?1XN   !1XNT");

            addCmd("XO1O",      0, new HandleCmdAnswer(Handle_XO1O),     "Analog Output1 Mode", "XO1O=9   !XO1O9");
            addCmd("XO2O",      0, new HandleCmdAnswer(Handle_XO2O),     "Analog Output2 Mode", "XO2O=9   !XO2O9");
            addCmd("XO3O",      0, new HandleCmdAnswer(Handle_XO3O),     "Analog Output3 Mode", "XO3O=9   !XO3O9");
            addCmd("XO4O",      0, new HandleCmdAnswer(Handle_XO4O),     "Analog Output4 Mode", "XO4O=9   !XO4O9");

            addCmd("XR",      0, new HandleCmdAnswer(Handle_XR),      "Box Firmware Revision",                             "?XR   !XR2.03");            
            addCmd("XS",      0, new HandleCmdAnswer(Handle_XS),      "Setpoint",                                          "?XS   !XS0500.0");                     
            addCmd("XU",      0, new HandleCmdAnswer(Handle_XU),      "Unit Identifier",                                   "?XU   !XUMIG");           
            addCmd("XV",      0, new HandleCmdAnswer(Handle_XV),      "Box Serial Number",                                 "?XV   !XV1030001");            
            addCmd("XY",      0, new HandleCmdAnswer(Handle_XY),      "Advanced Hold Hysteresis",                          "?1XY   !1XY0100.0");

            addCmd("Z",       0, new HandleCmdAnswer(Handle_Z),       "Burst Counter",                                     "?Z !Z111");


            // The % rows keep the same longest-first rule among themselves; a frame that starts
            // with % can never match a plain-letter row, and the reverse also holds.
            addCmd("%ADA",       0, new HandleCmdAnswer    (Handle_cADA),      "Get Ambint ADC value",                              "?1%ADA   !1%ADA2553652");
            addCmd("%ADT",       0, new HandleCmdAnswer    (Handle_cADT),      "Get Target ADC value",                              "?1%ADT   !1%ADT-12562");
            addCmd("%APP",       0, new HandleCmdAnswer    (Handle_cAPP),      "Start application (boot loader cmd)",               "%APP   !%APP");
            addCmd("%BA",        0, new HandleCmdAnswer    (Handle_cBA),       "Burst ADC values",                                  "%BA   !%BA");            
            addCmd("%BOB",        0, new HandleCmdAnswer    (Handle_cBOB),       "Box Boot Loader",                                 "%BOB   !%BOB");            
            addCmd("%BOL",       0, new HandleCmdAnswer    (Handle_cBOL),      "Start Ethernet module boot loader",                 "%BOL=1   !%BOL");
            // "%BO" follows "%BOB" and "%BOL".
            addCmd("%BO",        0, new HandleCmdAnswer    (Handle_cBO),       "Start head boot loader",                            "%BO=1   !%BO");            
            addCmd("%BT",        0, new HandleCmdAnswer    (Handle_cBT),       "Burst temperature values"                 ,         "%BT   !%BT");                        
            // "%B" comes after every other row that begins with %B.
            addCmd("%B" ,        0, new HandleCmdAnswer    (Handle_cB),        "Burst Bottom Temp",                              "%B   !%B=100.0");            
            addCmd("%D1O",       0, new HandleCmdAnswer    (Handle_cD1O),      "DAC1 Offset",                                        "?%D1O   !%%D1O25.4");            
            addCmd("%D1G",       0, new HandleCmdAnswer    (Handle_cD1G),      "DAC1 Gain",                                          "?%D1G   !%D%1G25.4");            
            addCmd("%D2O",       0, new HandleCmdAnswer    (Handle_cD2O),      "DAC2 Offset",                                        "?%D2O   !%%D2O25.4");            
            addCmd("%D2G",       0, new HandleCmdAnswer    (Handle_cD2G),      "DAC2 Gain",                                          "?%D2G   !%%D2G25.4");            
            // "%D" follows the four DAC rows that begin with %D.
            addCmd("%D" ,        0, new HandleCmdAnswer    (Handle_cD),        "Derating (Alpha)",                                    "1%D=0.0049   !1%D0.0049");            
            addCmd("%FH", 0, new HandleCmdAnswer(Handle_cFH), "Flash Head", "%FH=1   !%FH1");
            addCmd("%HID",      0, new HandleCmdAnswer(Handle_cHID),      "Head Burn ID",                                    "?1%HID   !1%HID05040011");            
            addCmd("%HL",      0, new HandleCmdAnswer(Handle_cHL),       "Head laser power",                                    "?1%HL   !1%HL0");
            addCmd("%HOL",     0, new HandleCmdAnswer(Handle_cHOL),      "Head Offset Low Gain",                                    "?1%HOL   !1%HOL-25942");            
            // "%HO" follows "%HOL".
            addCmd("%HO",      0, new HandleCmdAnswer(Handle_cHO),       "Head Offset",                                       "1%HO=-25942   !1%HO-25942");            
            addCmd("%HTG",     0, new HandleCmdAnswer(Handle_cHTG),      "Head Temp Sensor Gain",                                   "1%HTG=0.3070   !1%HTG0.3070");
            addCmd("%HTO",     0, new HandleCmdAnswer(Handle_cHTO),      "Head Temp Sensor Offset",                                 "1%HTO=-308.62   !1%HTO-308.62");
            addCmd("%IH",        0, new HandleCmdAnswer    (Handle_cIH),       "max. Ambient Temperatur",                                  "?%HI   !%HI55.6");                        
            addCmd("%K" ,        0, new HandleCmdAnswer    (Handle_cK),        "Get Key Code",                                          "?%K   !%K1");                        
            addCmd("%LCD" ,      0, new HandleCmdAnswer    (Handle_cLCD),      "LCD mode",                               "%LCD=1   !%LCD1");
            addCmd("%OC",        0, new HandleCmdAnswer    (Handle_cOC),       "Offset Correction",                                           "?1OC0 !1OC0 9.999");            
            addCmd("%OD",        0, new HandleCmdAnswer    (Handle_cOD),       "Offset Drift",                                       "?%DH   !%DH");                        
            addCmd("%OEM",        0, new HandleCmdAnswer    (Handle_cOEM),       "OEM mode",                                       "1%OEM=1   !1%OEM1");
            addCmd("%OGA",        0, new HandleCmdAnswer    (Handle_cOGA),       "GammaA",                                       "1%OGA=1.1   !1%OGA1.1");
            addCmd("%OGB",        0, new HandleCmdAnswer    (Handle_cOGB),       "GammaB",                                       "1%OGB=1.1   !1%OGB1.1");
            // "%OG" follows "%OGA" and "%OGB".
            addCmd("%OG",        0, new HandleCmdAnswer    (Handle_cOG),       "Gamma",                                   "1%OGB=1.1   !1%OGB1.1");            
            addCmd("%PG"    ,    0, new HandleCmdAnswer    (Handle_cPG),       "Programmable Gaint",                                   "%1PG=64   !%1PG64");            
            addCmd("%PNT",       0, new HandleCmdAnswer    (Handle_cPNT),      "Prpfinet Test Mode",                                   "%PNT=1   !%PNT1");
            addCmd("%PS"    ,    0, new HandleCmdAnswer    (Handle_cPS),       "Cali Parameter Store",                            "%PS   !%PS");   
            addCmd("%R",          0, new HandleCmdAnswer    (Handle_cR),        "Two Color Top",                                  "?%R !%R=0.0");            
            addCmd("%STB",        0, new HandleCmdAnswer    (Handle_cSTB),       "Box Sample Time",                              "%STB=2   !%STB2");
            addCmd("%SR",        0, new HandleCmdAnswer    (Handle_cSR), "Start Registration", "%SR   !%SR");
            // "%ST" follows "%STB".
            addCmd("%ST",        0, new HandleCmdAnswer    (Handle_cST),       "Head Sample Time",                              "%1ST=2   !%1ST2");
            addCmd("%TS",        0, new HandleCmdAnswer    (Handle_cTS),       "Temperature Correction",                          "?1TS0 !1TS0 9.999");            
            // "%P" is placed after "%PG", "%PNT" and "%PS", which all begin with %P.
            addCmd("%P"    ,    0, new HandleCmdAnswer    (Handle_cP),        "Send head program",                          "%P=LineOfFile  !%P");                                 
            addCmd("%TT",        0, new HandleCmdAnswer    (Handle_cTT),           "Temperature Table",                          "1%TT=0 -4000   !1%TT0 -4000");                                 
            addCmd("%TW"    ,    0, new HandleCmdAnswer    (Handle_cTW),       "Temperature Table Write (obsolete)",                              "%TW   !%TW");                                 
            addCmd("%TZ",        0, new HandleCmdAnswer    (Handle_cTZ),       "T-Zero",                              "1%TZ=23.0   !1%TZ23.0");                                 
            addCmd("%UID",        0, new HandleCmdAnswer    (Handle_cUID),       "Unique Box ID",                              "?%UID   !%UID05D4FF363838543043037410");                                 
            addCmd("%W" ,        0, new HandleCmdAnswer    (Handle_cW),        "Two Color Top",                          "?%W !%W=100.0");            
            addCmd("%XJA",       0, new HandleCmdAnswer    (Handle_cXJA),      "Box Temperature ADC",                                      "?%XJA   !%XJA12345678");
            addCmd("%XJG",       0, new HandleCmdAnswer    (Handle_cXJG),      "Box Temperature Gain",                                     "?%XJG   !%XJG1.234");
            addCmd("%XJZ",       0, new HandleCmdAnswer    (Handle_cXJZ),      "Box Temperature Zero",                                     "?%XJZ   !%XJZ1.123");
            addCmd("%XB",        0, new HandleCmdAnswer    (Handle_cXB),       "Head Temp Table Bottom",                                  "1%XB=-040.0   !1%XB-040.0");
            addCmd("%XH",        0, new HandleCmdAnswer    (Handle_cXH),       "Head Temp Table Top",                                     "1%XH=0800.0   !1%XH0800.0");
            


        }
              
       
        /// <summary>
        /// Stores everything after "$" as it stands, so "$1T1I2T2IU" gives "1T1I2T2IU" and a bare
        /// "$" gives an empty string; no conversion runs here.
        /// </summary>
        private void Handle_Dollar(cmdEntry c, string frame)
        {
            box.burstStringFormat = frame.Substring(c.cmd.Length);
        }

        /// <summary>
        /// Parses the value after "AA" as a double for the current head, so "AA225" stores 225.0.
        /// The head lookup is inside the try as well, so its failures also become
        /// MiAnswerErrorException.
        /// </summary>
        private void Handle_AA(cmdEntry c, string frame)
        {
            try 
            {
                string ss = frame;
                ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                int idx = heads.IndexOf(headAddr);
                heads[idx].advHoldAvgTime = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
                
        /// <summary>
        /// frame[2] is the first character after the two-letter command. '0', '1' and '2' choose a
        /// mode, and any other character, or a frame that is just "AC", leaves the mode as it was.
        /// </summary>
        private void Handle_AC(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            if (frame.Length > 2)
            {
                switch (frame[2])
                {
                    case '0': heads[idx].ambientBackgroundCompensationMode = MiAmbientBackgoundModes.SensorTemp; break;
                    case '1': heads[idx].ambientBackgroundCompensationMode = MiAmbientBackgoundModes.ViaNumber; break;
                    case '2': heads[idx].ambientBackgroundCompensationMode = MiAmbientBackgoundModes.External; break;
                }
            }
        }
        
        /// <summary>
        /// Same parse as Handle_AA, but into ambientCompTemp; it sees only A frames that don't
        /// start with AA or AC.
        /// </summary>
        private void Handle_A(cmdEntry c, string frame)
        {
            try
            {
                string ss = frame;
                ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                int idx = heads.IndexOf(headAddr);
                heads[idx].ambientCompTemp = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Plain integer parse with no separator swap, so "115200" is stored but "115200.0" fails
        /// and raises MiAnswerErrorException.
        /// </summary>
        private void Handle_BR(cmdEntry c, string frame)
        {
            try
            {
                box.deviceBaudRate = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Integer burst speed for the box, with the same failure handling as Handle_BR.
        /// </summary>
        private void Handle_BS(cmdEntry c, string frame)
        {
            try
            {
                box.burstSpeed = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Any CC reply, whatever follows the command, switches box.caliMode on; nothing in this
        /// class switches it off again.
        /// </summary>
        private void Handle_CC(cmdEntry c, string frame)
        {
            box.caliMode = true;
        }
    
        /// <summary>
        /// Reads fixed positions after the four-letter command: year at 4–7, month at 8–9 and day
        /// at 10–11, with index 12 skipped. Frames under 18 characters raise
        /// MiAnswerErrorException. There is no try here, so a parse error or an out-of-range
        /// DateTime part escapes as the exception from Convert or DateTime.
        /// </summary>
        private void Handle_CFDT(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            if (frame.Length < 18)
                throw new MiAnswerErrorException();

            // With exactly 18 characters the hour is one digit at 13, minutes are at 14–15 and
            // seconds at 16–17. From 19 characters on, the hour takes 13–14 and minutes and
            // seconds move one place right; anything past index 18 is ignored.
            if (frame.Length < 19)
            {
                heads[idx].CaliDateTime = new DateTime(Convert.ToInt32(frame.Substring(4, 4)), 
                Convert.ToInt32(frame.Substring(8, 2)), 
                Convert.ToInt32(frame.Substring (10, 2)), 
                Convert.ToInt32(frame.Substring(13, 1)), 
                Convert.ToInt32(frame.Substring(14, 2)), 
                Convert.ToInt32(frame.Substring(16, 2)));            
            }
            else
            {
                heads[idx].CaliDateTime = new DateTime(Convert.ToInt32(frame.Substring(4, 4)),
                Convert.ToInt32(frame.Substring(8, 2)),
                Convert.ToInt32(frame.Substring(10, 2)),
                Convert.ToInt32(frame.Substring(13, 2)),
                Convert.ToInt32(frame.Substring(15, 2)),
                Convert.ToInt32(frame.Substring(17, 2)));
            }

        }

        /// <summary>
        /// Splits the text after the command on single spaces and writes each number in turn into
        /// Verify80, starting at index 0. An empty token from two spaces in a row, a non-number, or
        /// more tokens than Verify80 accepts raises MiAnswerErrorException, and values written
        /// before the failure stay written.
        /// </summary>
        private void Handle_CFHT(cmdEntry c, string frame)
        {
            string ss = frame.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            // Substring(4) uses the literal length of "CFHT", which equals c.cmd.Length for this
            // row.
            string tmp = ss.Substring(4);
            string[] tmpArray = tmp.Split(' ');
            int idx = heads.IndexOf(headAddr);
            for(int i=0; i < tmpArray.GetLength(0); i++)
            {
                try
                {
                    heads[idx].Verify80[i] = Convert.ToDouble(tmpArray[i]);
                }
                catch (Exception)
                {
                    throw new MiAnswerErrorException();
                }
            }
        }
    
        /// <summary>
        /// Same layout and failure handling as Handle_CFHT, writing into Verify23.
        /// </summary>
        private void Handle_CFLT(cmdEntry c, string frame)
        {
            string ss = frame.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            string tmp = ss.Substring(4);
            string[] tmpArray = tmp.Split(' ');
            int idx = heads.IndexOf(headAddr);
            for (int i = 0; i < tmpArray.GetLength(0); i++)
            {
                try
                {
                    heads[idx].Verify23[i] = Convert.ToDouble(tmpArray[i]);
                }
                catch (Exception)
                {
                    throw new MiAnswerErrorException();
                }
            }
        }
        
        /// <summary>
        /// The integer is cast straight to MiCommunicationModule; an enum cast accepts any integer,
        /// including one the enum does not name.
        /// </summary>
        private void Handle_CM(cmdEntry c, string frame)
        {
            string ss = frame;
            try
            {
                box.communicationModule = (MiCommunicationModule)Convert.ToInt32(ss.Substring(c.cmd.Length));                
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Reached only for C frames that don't begin with CC, CFDT, CFHT, CFLT or CM; "C0300.0"
        /// stores 300.0. The head lookup sits outside the try, so it is not wrapped in
        /// MiAnswerErrorException.
        /// </summary>
        private void Handle_C(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].advHoldThreshold = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// The device-special text is kept as is, with no conversion.
        /// </summary>
        private void Handle_DS(cmdEntry c, string frame)
        {
            box.deviceSpecial = frame.Substring (c.cmd.Length);
        }
        
        /// <summary>
        /// Parses the rest as hexadecimal into an unsigned 16-bit value, so "85BC" gives 34236. A
        /// non-hex digit or anything above FFFF raises MiAnswerErrorException.
        /// </summary>
        private void Handle_EC(cmdEntry c, string frame)
        {
             string ss = frame;
             try
             {
                 box.errorCode = Convert.ToUInt16(ss.Substring(c.cmd.Length), 16);
             }
             catch (Exception)
             {
                 throw new MiAnswerErrorException();
             }
        }
    
        /// <summary>
        /// Integer count stored on the box, with the same failure handling as the other integer
        /// replies.
        /// </summary>
        private void Handle_EM(cmdEntry c, string frame)
        {
            string ss = frame;
            try
            {
                box.extensionModule = Convert.ToInt32(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Reads the single character after ES: 'I', 'E' or 'D' sets the source, and any other
        /// character leaves it unchanged. There is no try, so an ES frame with nothing after the
        /// command raises IndexOutOfRangeException.
        /// </summary>
        private void Handle_ES(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            switch (frame[c.cmd.Length])
            {
                case 'I': heads[idx].emissivitySource = MiEmissivitySource.Internal; break;
                case 'E': heads[idx].emissivitySource = MiEmissivitySource.External; break;
                case 'D': heads[idx].emissivitySource = MiEmissivitySource.DigitalSelected; break;
            }
        }
    
        /// <summary>
        /// Integer emissivity pointer for the box.
        /// </summary>
        private void Handle_EP(cmdEntry c, string frame)
        {
            try
            {
                box.emissivityPointer = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Preselected emissivity for the current head, parsed like the other decimal values.
        /// </summary>
        private void Handle_EV(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].preselectedEmissivityValue = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Firmware version is kept as text, so "1.03" is stored with its point and not converted.
        /// </summary>
        private void Handle_ETV(cmdEntry c, string frame)
        {
            try
            {
                box.ethernetFWVersion = frame.Substring(c.cmd.Length);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Reached only when no two- or three-letter E row matched, so "E0.954" stores 0.954 while
        /// "EV0.950" goes to Handle_EV.
        /// </summary>
        private void Handle_E(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].emissivity = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        
        /// <summary>
        /// Integer flicker filter for the current head, so "FF100" stores 100; a decimal value
        /// fails and raises MiAnswerErrorException.
        /// </summary>
        private void Handle_FF(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].flickerFilter = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Valley hold time for the current head as a double, so "F100.2" stores 100.2.
        /// </summary>
        private void Handle_F(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].valleyHold = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Gateway is stored as the text that follows the command, with no address parsing.
        /// </summary>
        private void Handle_GW(cmdEntry c, string frame)
        {
            try
            {
                box.deviceGateway = frame.Substring (c.cmd.Length);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Average time for the current head, parsed like the other decimal values.
        /// </summary>
        private void Handle_G(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].average = Convert.ToDouble (ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// High range values are parsed as doubles, so "500" and "500.0" are both accepted. H2O to
        /// H4O repeat this for the other three outputs.
        /// </summary>
        private void Handle_H1O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.highRange1 = Convert.ToDouble(ss.Substring (c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        private void Handle_H2O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.highRange2 = Convert.ToDouble(ss.Substring (c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        private void Handle_H3O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.highRange3 = Convert.ToDouble (ss.Substring (c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        private void Handle_H4O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.highRange4 = Convert.ToDouble (ss.Substring (c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
       
        /// <summary>
        /// Overwrites addr of the head that sent the reply: for "1HA2", ProcessAnswer selects head
        /// 1 and this handler sets its addr to 2.
        /// </summary>
        private void Handle_HA(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].addr = Convert.ToInt32 (frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Clears heads and adds one head per space-separated number, so "HCR1 2 3 4" gives heads 1
        /// to 4; repeated spaces are skipped. A bad token raises MiAnswerErrorException after the
        /// clear, leaving only the heads added before it, and "HCR" with nothing after it leaves
        /// the list empty.
        /// </summary>
        private void Handle_HCR(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length);
            string[] sa = ss.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            heads.Clear();
            for (int i = 0; i < sa.GetLength(0); i++)
            {
                try
                {
                    heads.AddHead(Convert.ToInt32(sa[i]));
                }
                catch (Exception)
                {
                    throw new MiAnswerErrorException();
                }
            }

        }

        /// <summary>
        /// Same rebuild as Handle_HCR; whichever of HC or HCR arrives last decides what heads
        /// contains.
        /// </summary>
        private void Handle_HC(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length);
            string[] sa = ss.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            heads.Clear();
            for (int i=0; i < sa.GetLength(0); i++)
            {
                try
                {
                    heads.AddHead(Convert.ToInt32(sa[i]));                    
                }
                catch (Exception)
                {
                    throw new MiAnswerErrorException();
                }
            }

        }

        /// <summary>
        /// The head error code is kept as text, not parsed as a number.
        /// </summary>
        private void Handle_HEC(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf (headAddr);
            heads[idx].ec = frame.Substring (c.cmd.Length);
        }

        /// <summary>
        /// The head identifier is stored as text for the current head.
        /// </summary>
        private void Handle_HI(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf (headAddr);
            heads[idx].id = frame.Substring (c.cmd.Length);
        }

        /// <summary>
        /// The serial number is stored as text, so letters in it are kept.
        /// </summary>
        private void Handle_HN(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf (headAddr);
            heads[idx].serialNumber = frame.Substring (c.cmd.Length);
        }

        /// <summary>
        /// There is nothing to store; matching this row only makes ProcessAnswer return true.
        /// </summary>
        private void Handle_HPF(cmdEntry c, string frame)
        {

        }

        /// <summary>
        /// Like Handle_HPF, this only acknowledges the reply.
        /// </summary>
        private void Handle_HPN(cmdEntry c, string frame)
        {

        }

        /// <summary>
        /// Head-special text for the current head, with no conversion.
        /// </summary>
        private void Handle_HS(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf (headAddr);
            heads[idx].special = frame.Substring (c.cmd.Length);
        }

        /// <summary>
        /// Cuts the command off, then swaps the separator, so "1.06" becomes the double 1.06 in
        /// revision. The head lookup is outside the try.
        /// </summary>
        private void Handle_HV(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            string tmp = frame.Substring(c.cmd.Length);
            tmp = tmp.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                heads[idx].revision = Convert.ToDouble (tmp);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
           
        /// <summary>
        /// Four non-numeric readings get fixed values before any parse: "&lt;&lt;&lt;&lt;&lt;&lt;"
        /// and "------" both store -999, "&gt;&gt;&gt;&gt;&gt;&gt;" stores 9999 and "NC" stores
        /// -100000. The comparisons are exact, so "NC " with a trailing space falls through to the
        /// parse and raises MiAnswerErrorException.
        /// </summary>
        private void Handle_I(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            ss = ss.Substring(c.cmd.Length);
            int idx = heads.IndexOf(headAddr);
            if (ss == "<<<<<<")
            {
                heads[idx].tint = -999;
                return;
            }
            if (ss == ">>>>>>")
            {
                heads[idx].tint = 9999;
                return;
            }
            if (ss == "------")
            {
                heads[idx].tint = -999;
                return;
            }
            if (ss == "NC")
            {
                heads[idx].tint = -100000;
                return;
            }

            try
            {
                heads[idx].tint = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// The DHCP state is an integer; text such as "on" fails and raises MiAnswerErrorException.
        /// </summary>
        private void Handle_IPU(cmdEntry c, string frame)
        {
            try
            {
                box.deviceDHCPState = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }


        /// <summary>
        /// Web server state is parsed as an integer, in the same way as Handle_IPU.
        /// </summary>
        private void Handle_WS(cmdEntry c, string frame)
        {
            try
            {
                box.webServerState = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// The IP address is kept as the text after the command; its form is not checked.
        /// </summary>
        private void Handle_IP(cmdEntry c, string frame)
        {
            try
            {
                box.deviceIPAddress = frame.Substring(c.cmd.Length);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// TCP time to live as an integer, so "120" stores 120.
        /// </summary>
        private void Handle_TTI(cmdEntry c, string frame)
        {
            try
            {
                box.tcpTimeToLive = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Casts the character after J to MiPanelLock, so the stored value is that character's
        /// code: 'U' yields 85. There is no try, so a J with nothing after it raises
        /// IndexOutOfRangeException.
        /// </summary>
        private void Handle_J(cmdEntry c, string frame)
        {
            box.panelLock = (MiPanelLock)frame[c.cmd.Length];
        }

        /// <summary>
        /// Integer parse with no try, so a bad value escapes as the exception from Convert rather
        /// than MiAnswerErrorException.
        /// </summary>
        private void Handle_DL(cmdEntry c, string frame)
        {
            box.logstate = Convert.ToInt32(frame.Substring(c.cmd.Length));
        }

        private void Handle_DLI(cmdEntry c, string frame)
        {
            // The box sends a point, which is swapped for the current culture's separator.
            box.loginterval = Convert.ToDouble(frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
        }

        /// <summary>
        /// Same character-code cast as Handle_J, so '0' yields 48 as the relay mode.
        /// </summary>
        private void Handle_KB(cmdEntry c, string frame)
        {
            box.relayMode = (MiRelayMode)frame[c.cmd.Length];
        }

        /// <summary>
        /// Same character-code cast, applied to the current head's alarm mode.
        /// </summary>
        private void Handle_KH(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf (headAddr);
            heads[idx].headAlarmMode = (MiHeadAlarmMode)frame[c.cmd.Length];
        }

        /// <summary>
        /// Low range values mirror the high-range handlers; L2O to L4O differ only in the box field
        /// they set.
        /// </summary>
        private void Handle_L1O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.lowRange1 = Convert.ToDouble (ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        private void Handle_L2O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.lowRange2 = Convert.ToDouble (ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        private void Handle_L3O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.lowRange3 = Convert.ToDouble (ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        private void Handle_L4O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.lowRange4 = Convert.ToDouble (ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// The MAC address is kept as the raw text after the command, for example "001d8d1000a3".
        /// </summary>
        private void Handle_MAC(cmdEntry c, string frame)
        {            
            try
            {
                box.deviceMACAddress = frame.Substring(c.cmd.Length);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// The netmask is kept as text, in the same way as the IP and gateway replies.
        /// </summary>
        private void Handle_NM(cmdEntry c, string frame)
        {
            try
            {
                box.deviceNetmask = frame.Substring(c.cmd.Length);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Everything after "O1O" is stored as text; O2O to O4O do the same for the other outputs,
        /// and none of them check the form.
        /// </summary>
        private void Handle_O1O(cmdEntry c, string frame)
        {
             box.analogOutput1Source = frame.Substring(c.cmd.Length);
        }

        private void Handle_O2O(cmdEntry c, string frame)
        {
            box.analogOutput2Source = frame.Substring(c.cmd.Length);
        }

        private void Handle_O3O(cmdEntry c, string frame)
        {
            box.analogOutput3Source = frame.Substring(c.cmd.Length);
        }

        private void Handle_O4O(cmdEntry c, string frame)
        {
            box.analogOutput4Source = frame.Substring(c.cmd.Length);
        }

        /// <summary>
        /// The Profinet name is kept verbatim as the text that follows the command.
        /// </summary>
        private void Handle_PNN(cmdEntry c, string frame)
        {
            try
            {
                box.deviceProfinetName = frame.Substring(c.cmd.Length);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// The port is kept as a string, not parsed as a number, so "6363" stays text.
        /// </summary>
        private void Handle_PORT(cmdEntry c, string frame)
        {
            try
            {
                box.devicePort = frame.Substring(c.cmd.Length);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Reached only for P frames that don't begin with PNN or PORT; "P100.2" stores 100.2 as
        /// peakHold.
        /// </summary>
        private void Handle_P(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try 
            {
                heads[idx].peakHold = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Same character-code cast as Handle_J, applied to the current head's laser mode.
        /// </summary>
        private void Handle_HL(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            heads[idx].laserMode = (MiLaserMode)frame[c.cmd.Length];
        }

        /// <summary>
        /// Scales the reading by one million and rounds it to the nearest int (a tie goes to the
        /// even neighbour), so "0.5" gives 500000. Readings above about 2147.48 overflow Int32 and
        /// raise MiAnswerErrorException.
        /// </summary>
        private void Handle_Q(cmdEntry c, string frame)
        {            
            int idx = heads.IndexOf(headAddr);
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                double tmp = Convert.ToDouble(ss.Substring(c.cmd.Length));
                tmp *= 1000000;
                heads[idx].power = Convert.ToInt32(tmp);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
    
        /// <summary>
        /// Same scaling and rounding as Handle_Q, into npower.
        /// </summary>
        private void Handle_R(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                double tmp = Convert.ToDouble(ss.Substring(c.cmd.Length));
                tmp *= 1000000;
                heads[idx].npower = Convert.ToInt32(tmp);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Same sentinel mapping as Handle_I, written to tobj instead of tint; "T0546.5" stores
        /// 546.5. It is reached only after the TTI and TV rows fail to match.
        /// </summary>
        private void Handle_T(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            ss = ss.Substring(c.cmd.Length);
            int idx = heads.IndexOf(headAddr);
            if (ss == "<<<<<<")
            {
                heads[idx].tobj = -999;
                return;
            }
            if (ss == ">>>>>>")
            {
                heads[idx].tobj = 9999;
                return;
            }
            if (ss == "------")
            {
                heads[idx].tobj = -999;
                return;
            }
            if (ss == "NC")
            {
                heads[idx].tobj = -100000;
                return;
            }
              
            try
            {
                heads[idx].tobj = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Box-level double, parsed after the separator swap.
        /// </summary>
        private void Handle_cW(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.cWToptemp = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
    
        /// <summary>
        /// Reached only after %BA, %BOB, %BOL, %BO and %BT fail to match; the value after "%B"
        /// becomes cBBottemp.
        /// </summary>
        private void Handle_cB(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.cBBottemp = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Ratio value for the box, parsed like the other decimal values.
        /// </summary>
        private void Handle_cR(cmdEntry c, string frame)
        {            
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.cRRatio = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
    
        /// <summary>
        /// Index 1 is the character after the one-letter command: 'C' and 'F' set the unit, and any
        /// other character leaves it. A frame that is only "U" after the head address has no index
        /// 1 and raises IndexOutOfRangeException.
        /// </summary>
        private void Handle_U(cmdEntry c, string frame)
        {
            switch (frame[1])
            {
                case 'C': box.tempUnit = MiTempUnits.degreeC; break;
                case 'F': box.tempUnit = MiTempUnits.degreeF; break;
            }
        }

        /// <summary>
        /// 'B' turns burst mode on and 'P' turns it off; any other character leaves box.burst
        /// unchanged.
        /// </summary>
        private void Handle_V(cmdEntry c, string frame)
        {
            switch (frame[1])
            {
                case 'B': box.burst = true; break;
                case 'P': box.burst = false; break;
            }
        }
        
        private void Handle_XDollar(cmdEntry c, string frame)
        {
            // This only acts while the burst mode is Temperature, which the %BT reply sets and the
            // %BA reply clears. In any other mode the line is ignored. In Temperature mode each
            // space-separated token after the command goes back through ProcessAnswer, so each
            // token carries its own head address prefix.
            switch (box.burstMode)
            {
                case MiBurstModes.Temperature:
                    // For "X$1T0539.5 1I026.9 UC" the tokens set tobj 539.5 and tint 26.9 on head
                    // 1, then the unit to degree C. headAddr is left as set by the last token, and
                    // tokens that match no row are dropped, since the return value of
                    // ProcessAnswer is ignored.
                    string[] ta = frame.Substring(c.cmd.Length).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);                   
                    for (int i=0; i < ta.GetLength(0); i++)
                    {
                        if (ta[i] != "")
                            ProcessAnswer(ta[i]);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Multidrop address as an integer, so "002" stores 2.
        /// </summary>
        private void Handle_XA(cmdEntry c, string frame)
        {
            try
            {
                box.deviceAddr = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Lower limit for the current head, so "-040.0" stores -40.0.
        /// </summary>
        private void Handle_XB(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf (headAddr);
            try
            {
                heads[idx].lowerLimit = Convert.ToDouble (ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
    
        /// <summary>
        /// Transmissivity for the current head, parsed like the other decimal values.
        /// </summary>
        private void Handle_XG(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].transmissivity = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Upper limit for the current head, the counterpart of Handle_XB.
        /// </summary>
        private void Handle_XH(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf (headAddr);
            try
            {
                heads[idx].upperLimit = Convert.ToDouble (ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Cuts the command off first and then swaps the separator, so "XJ025.7" stores 25.7.
        /// </summary>
        private void Handle_XJ(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.boxTemperature = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// frame[2] is the character after "XN": 'H' and 'T' choose the mode, and any other
        /// character, or a bare "XN", leaves it unchanged.
        /// </summary>
        private void Handle_XN(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            if (frame.Length > 2)
            {
                switch (frame[2])
                {
                    case 'H': heads[idx].triggerMode = MiTriggerModes.Hold; break;
                    case 'T': heads[idx].triggerMode = MiTriggerModes.Trigger; break;
                }
            }
        }

        /// <summary>
        /// Only the parse is inside the try; the cast after it accepts any integer, so "9" stores
        /// mode value 9 whether or not the enum names it. XO2O to XO4O repeat this for the other
        /// outputs.
        /// </summary>
        private void Handle_XO1O(cmdEntry c, string frame)
        {
            int mode;
            try
            {
                mode = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
            box.analogOutputMode1 = (MiAnalogOutputMode)mode;
        }

        private void Handle_XO2O(cmdEntry c, string frame)
        {
            int mode;
            try
            {
                mode = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
            box.analogOutputMode2 = (MiAnalogOutputMode)mode;
        }

        private void Handle_XO3O(cmdEntry c, string frame)
        {
            int mode;
            try
            {
                mode = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
            box.analogOutputMode3 = (MiAnalogOutputMode)mode;
        }

        private void Handle_XO4O(cmdEntry c, string frame)
        {
            int mode;
            try
            {
                mode = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
            box.analogOutputMode4 = (MiAnalogOutputMode)mode;
        }

        /// <summary>
        /// The text is stored before the parse, after the separator swap, so where the separator is
        /// a comma firmwareRevisionString reads "2,03". If the parse then fails, the string has
        /// already been updated.
        /// </summary>
        private void Handle_XR(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length);
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.firmwareRevisionString = ss;
                box.firmwareRevision = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }

        }
    
        /// <summary>
        /// Setpoint for the current head, so "XS0500.0" stores 500.0.
        /// </summary>
        private void Handle_XS(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            ss = ss.Substring(c.cmd.Length);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].setpoint = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
    
        /// <summary>
        /// The unit identifier is stored as text.
        /// </summary>
        private void Handle_XU(cmdEntry c, string frame)
        {
            box.unitIdentifier = frame.Substring (c.cmd.Length);
        }
        
        /// <summary>
        /// The box serial number is stored as text, so leading zeros are kept.
        /// </summary>
        private void Handle_XV(cmdEntry c, string frame)
        {
            box.serialNumber = frame.Substring (c.cmd.Length);
        }
        
        /// <summary>
        /// Hysteresis for the current head, parsed like the other decimal values.
        /// </summary>
        private void Handle_XY(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].advHoldHysteresis = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Integer burst counter; after the separator swap, a value with a decimal point fails the
        /// integer parse and raises MiAnswerErrorException.
        /// </summary>
        private void Handle_Z(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.burstcounter = Convert.ToInt32(ss.Substring(c.cmd.Length));            
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        private void Handle_W(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                // The burst timer is parsed as hexadecimal, so "100" stores 256 and "64" stores
                // 100.
                box.bursttimer = Convert.ToInt32(ss.Substring(c.cmd.Length), 16);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
        
        /// <summary>
        /// Signed decimal integer, so "2553652" stores 2553652 as tIntAdc.
        /// </summary>
        private void Handle_cADA(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].tIntAdc = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
            
        /// <summary>
        /// Empty: matching the row only makes ProcessAnswer return true.
        /// </summary>
        private void Handle_cAPP(cmdEntry c, string frame)
        {

        }
            
        /// <summary>
        /// Signed decimal integer, so "-12562" stores -12562 as adc.
        /// </summary>
        private void Handle_cADT(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].adc = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Sets ADC burst mode; Handle_XDollar has no branch for it, so X$ lines decode nothing in
        /// this mode.
        /// </summary>
        private void Handle_cBA(cmdEntry c, string frame)
        {
            box.burstMode = MiBurstModes.ADC;
        }

        /// <summary>
        /// Empty handler; the reply is accepted and nothing is stored.
        /// </summary>
        private void Handle_cBOB(cmdEntry c, string frame)
        {
                
        }

        /// <summary>
        /// Empty handler; it only marks the reply as matched.
        /// </summary>
        private void Handle_cBO(cmdEntry c, string frame)
        {

        }

        /// <summary>
        /// Integer parse without a try, so a bad value escapes as the exception from Convert.
        /// </summary>
        private void Handle_cBOL(cmdEntry c, string frame)
        {
           box.bolMode = Convert.ToInt32(frame.Substring(c.cmd.Length));
        }

        /// <summary>
        /// Sets Temperature burst mode, which is the only mode Handle_XDollar acts on.
        /// </summary>
        private void Handle_cBT(cmdEntry c, string frame)
        {
            box.burstMode = MiBurstModes.Temperature;
        }

        /// <summary>
        /// Replacing across the whole frame leaves the command length unchanged, since no command
        /// name contains a point, so cutting at c.cmd.Length afterwards still lands on the value.
        /// </summary>
        private void Handle_cD1O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            ss = ss.Substring(c.cmd.Length);
            try
            {
                box.dac1Offset = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Same parse as Handle_cD1O, into dac1Gain.
        /// </summary>
        private void Handle_cD1G(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            ss = ss.Substring(c.cmd.Length);
            try
            {
                box.dac1Gain = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Same parse as Handle_cD1O, into dac2Offset.
        /// </summary>
        private void Handle_cD2O(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            ss = ss.Substring(c.cmd.Length);
            try
            {
                box.dac2Offset = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Same parse as Handle_cD1O, into dac2Gain.
        /// </summary>
        private void Handle_cD2G(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            ss = ss.Substring(c.cmd.Length);
            try
            {
                box.dac2Gain = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Reached only after the four DAC rows fail to match, so "%D0.0049" stores 0.0049 as alpha
        /// for the current head.
        /// </summary>
        private void Handle_cD(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].alpha = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Empty handler; the reply only counts as matched.
        /// </summary>
        private void Handle_cFH(cmdEntry c, string frame)
        {

        }

        /// <summary>
        /// Parses hexadecimal into an unsigned 32-bit value, so "1A" gives 26; more than eight hex
        /// digits or a non-hex character raises MiAnswerErrorException.
        /// </summary>
        private void Handle_cHID(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].burnID = Convert.ToUInt32(frame.Substring(c.cmd.Length), 16);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Hexadecimal into a signed int, so "FF" gives 255, and eight digits with the top bit set
        /// come out negative: "FFFFFFFF" gives -1.
        /// </summary>
        private void Handle_cHL(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].laserPower = Convert.ToInt32(frame.Substring(c.cmd.Length), 16);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Signed decimal integer for the low-gain offset, so "-25942" stores -25942.
        /// </summary>
        private void Handle_cHOL(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].offsetL = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
      
        /// <summary>
        /// Reached only after "%HOL" fails to match; stores the signed integer as offset.
        /// </summary>
        private void Handle_cHO(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].offset = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Cuts the command off, then swaps the separator, so "0.3070" stores 0.307 as
        /// tempSensorGain.
        /// </summary>
        private void Handle_cHTG(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].tempSensorGain = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Same parse as Handle_cHTG, so "-308.62" stores -308.62.
        /// </summary>
        private void Handle_cHTO(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].tempSensorOffset = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Does not use c.cmd.Length: for a frame of length n it takes n − 4 characters starting at
        /// index 3, so the three-character command and the frame's final character are both left
        /// out of the number.
        /// </summary>
        private void Handle_cIH(cmdEntry c, string frame)
        {
            string tmp = frame.Substring(3, frame.Length - 4);
            tmp = tmp.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].maxAmbientTemp = Convert.ToDouble(tmp);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
            
        /// <summary>
        /// Integer key code for the box, so "%K1" stores 1.
        /// </summary>
        private void Handle_cK(cmdEntry c, string frame)
        {
            try
            {
                box.KeyCode = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// The integer is cast to MiLCDmodes; the cast itself accepts any integer.
        /// </summary>
        private void Handle_cLCD(cmdEntry c, string frame)
        {
            try
            {
                box.lcdMode = (MiLCDmodes)Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// True only for exactly "1"; "0", "01" and an empty value all give false, and no value
        /// raises.
        /// </summary>
        private void Handle_cOEM(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            heads[idx].oem = frame.Substring(c.cmd.Length) == "1";
        }

        /// <summary>
        /// Reached only after "%OGA" and "%OGB" fail to match; stores gamma for the current head.
        /// </summary>
        private void Handle_cOG(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].gamma = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
              
        /// <summary>
        /// GammaA for the current head, with the same cut-then-swap parse as Handle_cOG.
        /// </summary>
        private void Handle_cOGA(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].gammaA = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// GammaB, parsed the same way as Handle_cOGA.
        /// </summary>
        private void Handle_cOGB(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].gammaB = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        private void Handle_cOC(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            int channel = Convert.ToInt32(ss.Substring(c.cmd.Length, 1));
            try
            {
                heads[idx].offsetCorrection[channel] = Convert.ToDouble(ss.Substring(c.cmd.Length + 1));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// The value after "%OD" is stored in the head's beta field.
        /// </summary>
        private void Handle_cOD(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].beta = Convert.ToDouble(ss);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Integer gain, so "64" stores 64 as programmableGain.
        /// </summary>
        private void Handle_cPG(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].programmableGain = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// True only for exactly "1"; any other value sets the test mode off.
        /// </summary>
        private void Handle_cPNT(cmdEntry c, string frame)
        {
            
            try
            {
                if (frame.Substring(c.cmd.Length) == "1")
                box.ProfinetTestMode = true;
                else
                box.ProfinetTestMode = false;
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Empty handler, present so the reply counts as matched.
        /// </summary>
        private void Handle_cPS(cmdEntry c, string frame)
        {
            
        }

        /// <summary>
        /// Integer box sample time, so "2" stores 2.
        /// </summary>
        private void Handle_cSTB(cmdEntry c, string frame)
        {
            try
            {
                box.boxSampleTime = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Empty handler; ProcessAnswer returns true and nothing changes.
        /// </summary>
        private void Handle_cSR(cmdEntry c, string frame)
        {
            
        }
        
        /// <summary>
        /// Reached only for %ST frames that don't begin with %STB; stores the head's sample time.
        /// </summary>
        private void Handle_cST(cmdEntry c, string frame)
        {
            int idx = heads.IndexOf (headAddr);
            try
            {
                heads[idx].sampleTime = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Same channel-then-value layout as Handle_cOC, into temperatureCorrection.
        /// </summary>
        private void Handle_cTS(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            int channel = Convert.ToInt32(ss.Substring(c.cmd.Length, 1));
            try
            {
                heads[idx].temperatureCorrection[channel] = Convert.ToDouble(ss.Substring(c.cmd.Length + 1));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Empty handler; the reply is acknowledged only.
        /// </summary>
        private void Handle_cP(cmdEntry c, string frame)
        {
  
        }

        /// <summary>
        /// Splits on single spaces and reads the first two tokens, so "0 -4000" sets tempTableIdx 0
        /// and tempTableValue -4000. Fewer than two tokens, or an empty token from a double space,
        /// raises MiAnswerErrorException; extra tokens are ignored.
        /// </summary>
        private void Handle_cTT(cmdEntry c, string frame)
        {
            string ss = frame.Substring(c.cmd.Length);
            string[] sa = ss.Split(' ');
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].tempTableIdx = Convert.ToInt32(sa[0]);
                heads[idx].tempTableValue = Convert.ToInt32(sa[1]);
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
            
        /// <summary>
        /// Empty handler; matching it only returns true from ProcessAnswer.
        /// </summary>
        private void Handle_cTW(cmdEntry c, string frame)
        {
            
        }

        /// <summary>
        /// T-zero for the current head, so "23.0" stores 23.0.
        /// </summary>
        private void Handle_cTZ(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].tzero = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
            
        /// <summary>
        /// The unique ID is stored as text and not converted.
        /// </summary>
        private void Handle_cUID(cmdEntry c, string frame)
        {
            box.uniqueID = frame.Substring(c.cmd.Length);
        }

        /// <summary>
        /// Signed decimal integer; a value beyond the Int32 range raises MiAnswerErrorException.
        /// </summary>
        private void Handle_cXJA(cmdEntry c, string frame)
        {
            try
            {
                box.BoxTempADC = Convert.ToInt32(frame.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Box temperature gain as a double, so "1.234" stores 1.234.
        /// </summary>
        private void Handle_cXJG(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.BoxTempGain = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Box temperature zero, parsed the same way as Handle_cXJG.
        /// </summary>
        private void Handle_cXJZ(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.BoxTempZero = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Table bottom for the current head, so "-040.0" stores -40.0.
        /// </summary>
        private void Handle_cXB(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].tableBottom = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }
            
        /// <summary>
        /// Table top for the current head, so "0800.0" stores 800.0.
        /// </summary>
        private void Handle_cXH(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf (headAddr);
            try
            {
                heads [idx].tableTop = Convert.ToDouble (ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }

        }

        /// <summary>
        /// Empty: a DH reply removes nothing from heads here.
        /// </summary>
        private void Handle_DH(cmdEntry c, string frame)
        {
        }
        
        /// <summary>
        /// Device gain for the current head, parsed like the other decimal values.
        /// </summary>
        private void Handle_DG(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].deviceadjGain = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Device offset for the current head, parsed the same way as Handle_DG.
        /// </summary>
        private void Handle_DO(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].deviceadjOffset = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Preselected setpoint for the current head, so "0100.2" stores 100.2.
        /// </summary>
        private void Handle_SV(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            int idx = heads.IndexOf(headAddr);
            try
            {
                heads[idx].preselectedSetpointValue = Convert.ToDouble(ss.Substring(c.cmd.Length));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Skips the command and the next two characters before parsing, so "TV1I0.999" stores
        /// 0.999.
        /// </summary>
        private void Handle_TV(cmdEntry c, string frame)
        {
            string ss = frame;
            ss = ss.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            try
            {
                box.FTCVoltage = Convert.ToDouble(ss.Substring(c.cmd.Length + 2));
            }
            catch (Exception)
            {
                throw new MiAnswerErrorException();
            }
        }

        /// <summary>
        /// Empty handler; nothing is reset in box or heads here.
        /// </summary>
        private void Handle_XF(cmdEntry c, string frame)
        {

        }
        
        /// <summary>
        /// Empty handler; the reply only counts as matched.
        /// </summary>
        private void Handle_RSE(cmdEntry c, string frame)
        {
            
        }

        /// <summary>
        /// Returns true when a row's handler ran, and false for a frame under two characters or one
        /// that matches no row. Handler exceptions, mostly MiAnswerErrorException, pass through to
        /// the caller. The hGet null test skips rows without a handler, but every row
        /// CreateCommandList adds has one.
        /// </summary>
        public bool ProcessAnswer(string frame)
        {            
            int i = 0;
            int headLen = 1;
            if (frame.Length < 2)
            {
                lf.Log("ProcessFrame Frame Empty");
                return false;
            }
            // A first character strictly between ')' and ':' in character code (a range that
            // includes the digits 0 to 9) starts a head address. "12T0546.5" gives headAddr 12 and
            // a remainder of "T0546.5", "1T0546.5" gives 1, and "XJ025.7" gives the default 1 with
            // the whole frame kept.
            if (')' < frame[0] && frame[0] < ':')
            {
                if (')' < frame[1] && frame[1] < ':')
                    headLen++;                
                // At most two characters are read; in "123T…" the address is 12 and the remainder
                // "3T…" matches no row, so the call returns false.
                headAddr = Convert.ToInt32(frame.Substring(0, headLen));
                i = headLen;
            }
            else
                headAddr = 1;

            // The length test keeps Substring inside the frame, so a short remainder fails to
            // match a longer prefix instead of throwing.
            foreach (cmdEntry c in cmds)
                if ((c.cmd.Length <= frame.Length - i) && (c.cmd == frame.Substring(i, c.cmd.Length)) && (c.hGet != null))
                {
                    // The handler gets the frame from the command onward, which is why handlers
                    // use c.cmd.Length, or fixed indexes counted from the command, to find the
                    // value.
                    c.hGet(c, frame.Substring(i));
                    return true;
                }
            return false;
        }
               
        /// <summary>
        /// Drops the first character of the line, splits the rest on spaces and sends each token
        /// through ProcessAnswer. Unlike Handle_XDollar it does not check box.burstMode, and tokens
        /// that match no row are ignored.
        /// </summary>
        public void ProcessTempBurst (string frame)
        {
            frame = frame.Remove(0, 1);
            string[] tmpArray = frame.Split(' ');
            for (int i = 0; i < tmpArray.GetLength(0); i++)
            {
                // Split(' ') keeps empty strings between repeated spaces; this test skips them,
                // since ProcessAnswer would log each one as an empty frame.
                if (tmpArray[i] != "")
                    ProcessAnswer(tmpArray[i]);                
            }

        }
        
        /// <summary>
        /// Builds a new list on each read, one string per row in table order.
        /// </summary>
        public ArrayList CommandDescription
        {
            get
            {
                ArrayList cmdl = new ArrayList();
                foreach (cmdEntry cmd in cmds)
                {
                    // The code is printed as four hex digits, so the BR row gives "BR - 0x0000 -
                    // Baudrate|BR=115200".
                    cmdl.Add( String.Format("{0} - 0x{1:X4} - {2}|{3}", cmd.cmd, cmd.modbusRTUcmd, cmd.hint, cmd.example));
                }
                return cmdl;
            }
        }
    }
}
