/*
 * Connects control-system signals to one Rako lighting channel object, G_CHAN, from the Zenvatix
 * library. LogosSplusInitialize creates and registers the digital, analog and parameter signals
 * and attaches the push, release and change handlers. LogosSimplSharpInitialize creates G_CHAN.
 * FunctionMain, which needs G_CHAN to exist, gives it the ONCHANNELUPDATE callback and initialises
 * it with the hub, room and channel parameters. Input handlers forward commands one-to-one to
 * G_CHAN, and G_CHAN reports levels back through ONCHANNELUPDATE, which drives the on, off and
 * level outputs.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_RAKO_CHANNEL__ZENVATIX__V1_00
{
    /// <summary>
    /// Each instance holds one G_CHAN, so each instance drives the single channel addressed by its
    /// three parameters.
    /// </summary>
    public class UserModuleClass_RAKO_CHANNEL__ZENVATIX__V1_00 : Crestron.Logos.SplusObjects.SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        /// <summary>
        /// Input signal indices: each is both the signal's constructor index and its key in the
        /// matching input list.
        /// </summary>
        private const uint CHANNELON__DigitalInput__ = 0;
        private const uint CHANNELOFF__DigitalInput__ = 1;
        private const uint FADEUP__DigitalInput__ = 2;
        private const uint FADEDOWN__DigitalInput__ = 3;
        /// <summary>
        /// Analog input and output indices start from 0 in their own lists, separate from the
        /// digital indices.
        /// </summary>
        private const uint SETLEVEL__POUND____AnalogSerialInput__ = 0;
        private const uint ISON__DigitalOutput__ = 0;
        private const uint ISOFF__DigitalOutput__ = 1;
        private const uint CURRENTLEVEL__POUND____AnalogSerialOutput__ = 0;
        /// <summary>
        /// Parameter indices start at 10 rather than 0; they key m_ParameterList, and FunctionMain
        /// reads the parameters to pass to Initialise.
        /// </summary>
        private const uint PARENTHUBID__Parameter__ = 10;
        private const uint ROOMNUMBER__Parameter__ = 11;
        private const uint CHANNELNUMBER__Parameter__ = 12;
        Crestron.Logos.SplusObjects.DigitalInput CHANNELON;
        Crestron.Logos.SplusObjects.DigitalInput CHANNELOFF;
        Crestron.Logos.SplusObjects.DigitalInput FADEUP;
        Crestron.Logos.SplusObjects.DigitalInput FADEDOWN;
        Crestron.Logos.SplusObjects.AnalogInput SETLEVEL__POUND__;
        Crestron.Logos.SplusObjects.DigitalOutput ISON;
        Crestron.Logos.SplusObjects.DigitalOutput ISOFF;
        Crestron.Logos.SplusObjects.AnalogOutput CURRENTLEVEL__POUND__;
        Crestron.Logos.SplusObjects.UShortParameter PARENTHUBID;
        Crestron.Logos.SplusObjects.UShortParameter ROOMNUMBER;
        Crestron.Logos.SplusObjects.UShortParameter CHANNELNUMBER;
        /// <summary>
        /// Channel object shared by every handler; it stays null until LogosSimplSharpInitialize
        /// assigns it.
        /// </summary>
        Zenvatix.SimplSharp.Rako.SPlus.SPlusRakoChannel G_CHAN;
        SplusNVRAM _SplusNVRAM;
         
        
            
        /// <summary>
        /// Rising edge of CHANNELON forwards to G_CHAN.On. As in every input handler here, an
        /// exception goes to ObjectCatchHandler instead of escaping, and ObjectFinallyHandler runs
        /// on every exit with the same event args.
        /// </summary>
        object CHANNELON_OnPush_0 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 105;
                G_CHAN . On ( ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    
        /// <summary>
        /// Rising edge of CHANNELOFF forwards to G_CHAN.Off. No output changes here; outputs are
        /// written only when G_CHAN calls back ONCHANNELUPDATE.
        /// </summary>
        object CHANNELOFF_OnPush_1 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 106;
                G_CHAN . Off ( ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    
        /// <summary>
        /// FadeUp starts on press, and the fade stops only when FADEUP_OnRelease_4 calls FadeStop.
        /// </summary>
        object FADEUP_OnPush_2 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 107;
                G_CHAN . FadeUp ( ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    
        /// <summary>
        /// Press of FADEDOWN starts a downward fade; its release is wired to the same stop handler
        /// as FADEUP.
        /// </summary>
        object FADEDOWN_OnPush_3 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 108;
                G_CHAN . FadeDown ( ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    
        /// <summary>
        /// Shared release handler for both fade inputs: LogosSplusInitialize attaches it to the
        /// FADEUP and FADEDOWN releases, so letting go of either one calls FadeStop.
        /// </summary>
        object FADEUP_OnRelease_4 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 109;
                G_CHAN . FadeStop ( ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    
        /// <summary>
        /// Runs on each change of SETLEVEL# and passes the raw 16-bit value, 0 to 65535, to
        /// SetLevel without scaling; an input of 32768 reaches SetLevel as 32768.
        /// </summary>
        object SETLEVEL__POUND___OnChange_5 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 111;
                G_CHAN . SetLevel ( (ushort)( SETLEVEL__POUND__  .UshortValue ) ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    /// <summary>
    /// Callback that G_CHAN invokes with a new level after FunctionMain assigns it. Any level above
    /// 0 counts as on: a level of 1 sets ISON 1 and ISOFF 0, while 0 sets ISON 0 and ISOFF 1.
    /// CURRENTLEVEL# always receives the level as given.
    /// </summary>
    public void ONCHANNELUPDATE ( ushort LEVEL )
    {
        // There is no catch block, so an exception here propagates back to the G_CHAN code that
        // invoked the callback after ObjectFinallyHandler runs.
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 115;
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( LEVEL > 0 ))  ) ) 
                { 
                __context__.SourceCodeLine = 117;
                // Each branch clears the opposite output before raising its own, so ISON and ISOFF
                // are never both high at the same moment.
                ISOFF  .Value = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 118;
                ISON  .Value = (ushort) ( 1 ) ; 
                } 
            
            else 
                { 
                __context__.SourceCodeLine = 122;
                ISON  .Value = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 123;
                ISOFF  .Value = (ushort) ( 1 ) ; 
                } 
            
            __context__.SourceCodeLine = 125;
            // Written after the on/off outputs, so on a change those flip first and the level
            // output updates last.
            CURRENTLEVEL__POUND__  .Value = (ushort) ( LEVEL ) ; 
            
            
        }
        finally { ObjectFinallyHandler(); }
    }
    
    public override object FunctionMain (  object __obj__ ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            __context__.SourceCodeLine = 134;
            // The callback is assigned before Initialise, so any update G_CHAN raises from
            // Initialise onward already reaches ONCHANNELUPDATE.
            G_CHAN . ChannelUpdate = ONCHANNELUPDATE ; 
            __context__.SourceCodeLine = 135;
            // Hub, room and channel are read from the module parameters only here, so the channel
            // keeps the values it received at start.
            G_CHAN . Initialise ( (ushort)( PARENTHUBID  .Value ), (ushort)( ROOMNUMBER  .Value ), (ushort)( CHANNELNUMBER  .Value ), (ushort)( 0 ) ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
        }
        
        public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM( this );
            
            CHANNELON = new Crestron.Logos.SplusObjects.DigitalInput( CHANNELON__DigitalInput__, this );
            m_DigitalInputList.Add( CHANNELON__DigitalInput__, CHANNELON );
            
            CHANNELOFF = new Crestron.Logos.SplusObjects.DigitalInput( CHANNELOFF__DigitalInput__, this );
            m_DigitalInputList.Add( CHANNELOFF__DigitalInput__, CHANNELOFF );
            
            FADEUP = new Crestron.Logos.SplusObjects.DigitalInput( FADEUP__DigitalInput__, this );
            m_DigitalInputList.Add( FADEUP__DigitalInput__, FADEUP );
            
            FADEDOWN = new Crestron.Logos.SplusObjects.DigitalInput( FADEDOWN__DigitalInput__, this );
            m_DigitalInputList.Add( FADEDOWN__DigitalInput__, FADEDOWN );
            
            ISON = new Crestron.Logos.SplusObjects.DigitalOutput( ISON__DigitalOutput__, this );
            m_DigitalOutputList.Add( ISON__DigitalOutput__, ISON );
            
            ISOFF = new Crestron.Logos.SplusObjects.DigitalOutput( ISOFF__DigitalOutput__, this );
            m_DigitalOutputList.Add( ISOFF__DigitalOutput__, ISOFF );
            
            SETLEVEL__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( SETLEVEL__POUND____AnalogSerialInput__, this );
            m_AnalogInputList.Add( SETLEVEL__POUND____AnalogSerialInput__, SETLEVEL__POUND__ );
            
            CURRENTLEVEL__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CURRENTLEVEL__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENTLEVEL__POUND____AnalogSerialOutput__, CURRENTLEVEL__POUND__ );
            
            PARENTHUBID = new Crestron.Logos.SplusObjects.UShortParameter( PARENTHUBID__Parameter__, this );
            m_ParameterList.Add( PARENTHUBID__Parameter__, PARENTHUBID );
            
            ROOMNUMBER = new Crestron.Logos.SplusObjects.UShortParameter( ROOMNUMBER__Parameter__, this );
            m_ParameterList.Add( ROOMNUMBER__Parameter__, ROOMNUMBER );
            
            CHANNELNUMBER = new Crestron.Logos.SplusObjects.UShortParameter( CHANNELNUMBER__Parameter__, this );
            m_ParameterList.Add( CHANNELNUMBER__Parameter__, CHANNELNUMBER );
            
            
            // Handlers are attached only after every signal has been constructed and registered.
            // Each wrapper binds one handler to one push, release or change event.
            CHANNELON.OnDigitalPush.Add( new InputChangeHandlerWrapper( CHANNELON_OnPush_0, false ) );
            CHANNELOFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( CHANNELOFF_OnPush_1, false ) );
            FADEUP.OnDigitalPush.Add( new InputChangeHandlerWrapper( FADEUP_OnPush_2, false ) );
            FADEDOWN.OnDigitalPush.Add( new InputChangeHandlerWrapper( FADEDOWN_OnPush_3, false ) );
            FADEUP.OnDigitalRelease.Add( new InputChangeHandlerWrapper( FADEUP_OnRelease_4, false ) );
            // FADEDOWN's release reuses FADEUP_OnRelease_4, so both fades end through the same
            // FadeStop call.
            FADEDOWN.OnDigitalRelease.Add( new InputChangeHandlerWrapper( FADEUP_OnRelease_4, false ) );
            SETLEVEL__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( SETLEVEL__POUND___OnChange_5, false ) );
            
            // The NVRAM structure declares no fields, so the module keeps no non-volatile values.
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            NVRAM = _SplusNVRAM;
            
        }
        
        public override void LogosSimplSharpInitialize()
        {
            // FunctionMain and every handler dereference G_CHAN, so they rely on this assignment
            // having run first.
            G_CHAN = new Zenvatix.SimplSharp.Rako.SPlus.SPlusRakoChannel();
            
            
        }
        
        public UserModuleClass_RAKO_CHANNEL__ZENVATIX__V1_00 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
         /// <summary>
         /// Returns 1 for null and 0 otherwise, matching the integer truth values used elsewhere in
         /// the class.
         /// </summary>
         public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
         [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
            
            
        }
        
        /// <summary>
        /// Wraps CEvent so that Reset, Set and Wait return 1 or 0 instead of bool. Wait passes its
        /// timeout in milliseconds to the base call and reports that call's result.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        /// <summary>
        /// Applies the same bool-to-int pattern to CMutex: WaitForMutex returns 1 when the base
        /// call returns true, else 0.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
    }
}
