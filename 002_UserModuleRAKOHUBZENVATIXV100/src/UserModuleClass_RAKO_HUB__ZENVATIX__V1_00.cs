/*
 * Bridges control-system signals to a hub object held in G_HUB: pulses on the CONNECT, DISCONNECT
 * and DEBUG inputs become calls or property writes on G_HUB, and two callbacks from G_HUB drive
 * the ISCONNECTED and ISREADY outputs. LogosSplusInitialize builds the signals and parameters and
 * attaches the input handlers, and LogosSimplSharpInitialize constructs G_HUB. FunctionMain then
 * hands the three parameters to G_HUB.Initialise and registers the callbacks. Every handler and
 * FunctionMain dereference G_HUB, so they depend on LogosSimplSharpInitialize having run first.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;

namespace UserModule_RAKO_HUB__ZENVATIX__V1_00
{
    public class UserModuleClass_RAKO_HUB__ZENVATIX__V1_00 : SplusObject
    {
        
        
        /// <summary>
        /// Digital inputs and digital outputs are each numbered from 0, and parameters from 10.
        /// These values are the keys used in m_DigitalInputList, m_DigitalOutputList and
        /// m_ParameterList, so changing one rebinds that signal or parameter.
        /// </summary>
        private const uint CONNECT__DigitalInput__ = 0;
        private const uint DISCONNECT__DigitalInput__ = 1;
        private const uint DEBUG__DigitalInput__ = 2;
        private const uint ISCONNECTED__DigitalOutput__ = 0;
        private const uint ISREADY__DigitalOutput__ = 1;
        private const uint HUBADDRESS__Parameter__ = 10;
        private const uint LICENCEKEY__Parameter__ = 11;
        private const uint UNIQUEID__Parameter__ = 12;
        private SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Wraps CEvent so that its bool results come back as 1 or 0 integers.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() : base() {}
            public new void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        
        /// <summary>
        /// Wraps CMutex in the same way, turning the bool result of WaitForMutex into 1 or 0.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() : base() {}
            public new void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
        
        /// <summary>
        /// Nonvolatile storage structure that declares no fields, so it holds nothing beyond its
        /// base class.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ){}
            
        }
        
        
        DigitalInput CONNECT;
        DigitalInput DISCONNECT;
        DigitalInput DEBUG;
        DigitalOutput ISCONNECTED;
        DigitalOutput ISREADY;
        StringParameter HUBADDRESS;
        StringParameter LICENCEKEY;
        UShortParameter UNIQUEID;
        /// <summary>
        /// Hub object shared by every handler and callback in this class; it is assigned only in
        /// LogosSimplSharpInitialize.
        /// </summary>
        Zenvatix.SimplSharp.Rako.SPlus.SPlusRakoHub G_HUB;
        
        /// <summary>
        /// Runs on a rising edge of CONNECT. An exception is passed to ObjectCatchHandler rather
        /// than escaping, and ObjectFinallyHandler runs in every case.
        /// </summary>
        object CONNECT_OnPush_0( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                
                __context__.SourceCodeLine = 101;
                G_HUB . Connect ( ) ; 
                
                
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __eInfo__ ); }
            return this;
            
        }
        
    /// <summary>
    /// Runs on a rising edge of DISCONNECT and asks the hub to drop its connection, with the same
    /// catch and finally handling as the connect handler.
    /// </summary>
    private object DISCONNECT_OnPush_1 ( Object __EventInfo__ )
    { 
    SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
    try
        {
        SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
        
        
        __context__.SourceCodeLine = 102;
        G_HUB . Disconnect ( ) ; 
        
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __eInfo__ ); }
    return this;
    
}

private object DEBUG_OnPush_2 ( Object __EventInfo__ )
    { 
    SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
    try
        {
        SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
        
        
        __context__.SourceCodeLine = 104;
        // Debug is set to 1 while DEBUG is held; the release handler below writes 0, so debugging
        // lasts exactly as long as the input is high.
        G_HUB . Debug = (ushort) ( 1 ) ; 
        
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __eInfo__ ); }
    return this;
    
}

private object DEBUG_OnRelease_3 ( Object __EventInfo__ )
    { 
    SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
    try
        {
        SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
        
        
        __context__.SourceCodeLine = 105;
        G_HUB . Debug = (ushort) ( 0 ) ; 
        
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __eInfo__ ); }
    return this;
    
}

/// <summary>
/// Invoked by G_HUB through the ConnectionChanged delegate rather than by a signal event, hence the
/// delegate thread start call. With no catch block, an exception returns to G_HUB after
/// ObjectFinallyHandler runs.
/// </summary>
public void ONCONNECTIONCHANGED ( ushort ISCON )
    { 
    try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 107;
        ISCONNECTED  .Value = (ushort) ( ISCON ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Same pattern as ONCONNECTIONCHANGED, copying the ready flag from G_HUB onto ISREADY.
/// </summary>
public void ONHUBREADY ( ushort READY )
    { 
    try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 108;
        ISREADY  .Value = (ushort) ( READY ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
public override object FunctionMain (  object __obj__ ) 
    { 
    try
        {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        
        __context__.SourceCodeLine = 116;
        // Parameter values are read once here; a later parameter change is not passed on, because
        // Initialise is not called again in this class.
        G_HUB . Initialise ( HUBADDRESS  .ToSimplSharpString() , LICENCEKEY  .ToSimplSharpString() , ( ushort ) ( UNIQUEID  .Value ) ) ; 
        __context__.SourceCodeLine = 117;
        // The method groups are cast to the hub's delegate type so that G_HUB can call back into
        // this instance.
        G_HUB . ConnectionChanged = (Zenvatix.SimplSharp.Rako.SPlus.SPlusIntegerDelegate) ONCONNECTIONCHANGED ; 
        __context__.SourceCodeLine = 118;
        G_HUB . HubReady = (Zenvatix.SimplSharp.Rako.SPlus.SPlusIntegerDelegate) ONHUBREADY ; 
        
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    return __obj__;
    
}

public override void LogosSplusInitialize()
 {
     // The ResolveHostName method of a SocketInfo bound to this object is published through
     // InitialParametersClass.
     SocketInfo __socketinfo__ = new SocketInfo( 1, this );
     InitialParametersClass.ResolveHostName = __socketinfo__.ResolveHostName;
     _SplusNVRAM = new SplusNVRAM( this );
     
    // Each signal is constructed with its join constant and then stored in its list under that
    // same constant.
    CONNECT  = new DigitalInput( CONNECT__DigitalInput__, this );
    m_DigitalInputList.Add( CONNECT__DigitalInput__, CONNECT );
  
    DISCONNECT  = new DigitalInput( DISCONNECT__DigitalInput__, this );
    m_DigitalInputList.Add( DISCONNECT__DigitalInput__, DISCONNECT );
  
    DEBUG  = new DigitalInput( DEBUG__DigitalInput__, this );
    m_DigitalInputList.Add( DEBUG__DigitalInput__, DEBUG );
  
    ISCONNECTED  = new DigitalOutput( ISCONNECTED__DigitalOutput__, this );
    m_DigitalOutputList.Add( ISCONNECTED__DigitalOutput__, ISCONNECTED );
  
    ISREADY  = new DigitalOutput( ISREADY__DigitalOutput__, this );
    m_DigitalOutputList.Add( ISREADY__DigitalOutput__, ISREADY );
  
    UNIQUEID  = new UShortParameter( UNIQUEID__Parameter__, this );
    m_ParameterList.Add( UNIQUEID__Parameter__, UNIQUEID );
    
    HUBADDRESS  = new StringParameter( HUBADDRESS__Parameter__, this );
    m_ParameterList.Add( HUBADDRESS__Parameter__, HUBADDRESS );
    
    LICENCEKEY  = new StringParameter( LICENCEKEY__Parameter__, this );
    m_ParameterList.Add( LICENCEKEY__Parameter__, LICENCEKEY );
    
    
    // DEBUG gets both push and release handlers; CONNECT and DISCONNECT react to push only.
    CONNECT.OnDigitalPush.Add( new InputChangeHandlerWrapper( CONNECT_OnPush_0, false ) );
    DISCONNECT.OnDigitalPush.Add( new InputChangeHandlerWrapper( DISCONNECT_OnPush_1, false ) );
    DEBUG.OnDigitalPush.Add( new InputChangeHandlerWrapper( DEBUG_OnPush_2, false ) );
    DEBUG.OnDigitalRelease.Add( new InputChangeHandlerWrapper( DEBUG_OnRelease_3, false ) );
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    // The base class's NVRAM reference is set only after PopulateCustomAttributeList has been
    // called on the structure.
    NVRAM = _SplusNVRAM;
    
 }
 
public override void LogosSimplSharpInitialize()
 {
     
        // G_HUB is created here with no arguments; its configuration comes later, in FunctionMain.
        G_HUB  = new Zenvatix.SimplSharp.Rako.SPlus.SPlusRakoHub();
    
 }
 
 public UserModuleClass_RAKO_HUB__ZENVATIX__V1_00 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
 
 
             /// <summary>
             /// Returns 1 for a null reference and 0 otherwise, giving an integer result in place
             /// of a bool.
             /// </summary>
             public int IsNull ( object obj )
            {
            return (obj == null) ? 1 : 0;
            }
            /// <summary>
            /// Static, so every instance of this module class shares this one critical section.
            /// </summary>
            private static CCriticalSection g_criticalSection = new CCriticalSection();
            
        
    }
    
}
