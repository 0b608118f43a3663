/*
 * Connects a virtual keypad object from the Rako library to this module's outputs.
 * LogosSplusInitialize registers two digital outputs, one analog output and two ushort parameters,
 * each under its index constant, and LogosSimplSharpInitialize creates G_VKP. FunctionMain assigns
 * the ButtonUpdate and FadeUpdate callbacks first and only then calls Initialise with the hub id
 * and room number parameters. The callbacks turn fade codes into a pair of raise and lower signals
 * that are never high together, and pass button values unchanged to the analog output.
 */
using System;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using Zenvatix.SimplSharp.Rako.SPlus;

namespace UserModule_RAKO_VIRTUAL_KEYPAD__ZENVATIX__V1_00
{
    public class UserModuleClass_RAKO_VIRTUAL_KEYPAD__ZENVATIX__V1_00 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// These indices are the keys used to register each signal and parameter in
        /// LogosSplusInitialize, so each constant must match its signal's position.
        /// </summary>
        private const uint FADEUP_RAISE__DigitalOutput__ = 0;
        private const uint FADEDOWN_LOWER__DigitalOutput__ = 1;
        private const uint BUTTONPRESS__POUND____AnalogSerialOutput__ = 0;
        private const uint PARENTHUBID__Parameter__ = 10;
        private const uint ROOMNUMBER__Parameter__ = 11;
        
        Crestron.Logos.SplusObjects.DigitalOutput FADEUP_RAISE;
        Crestron.Logos.SplusObjects.DigitalOutput FADEDOWN_LOWER;
        Crestron.Logos.SplusObjects.AnalogOutput BUTTONPRESS__POUND__;
        UShortParameter PARENTHUBID;
        UShortParameter ROOMNUMBER;
        /// <summary>
        /// Created in LogosSimplSharpInitialize, then given its callbacks and initialised in
        /// FunctionMain.
        /// </summary>
        SPlusRakoVkp G_VKP;
        /// <summary>
        /// FadeUpdate callback that maps a fade code onto the raise and lower outputs: 1 sets raise
        /// high and lower low, 2 sets lower high and raise low, and any other code, such as 0 or 3,
        /// drives both low.
        /// </summary>
        public void ONFADEUPDATE ( ushort FADE ) 
            { 
            // Both locals start at 0, so a code that matches neither branch turns both outputs
            // off.
            ushort MODIFIED_FADEUP = 0;
            ushort MODIFIED_FADEDOWN = 0;
            
            try
            {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 98;
            MODIFIED_FADEUP = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 99;
            MODIFIED_FADEDOWN = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 100;
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt (FADE == 1))  ) ) 
                {
                __context__.SourceCodeLine = 102;
                MODIFIED_FADEUP = (ushort) ( 1 ) ; 
                }
            
            else 
                {
                __context__.SourceCodeLine = 104;
                // This test sits in the else branch, so at most one of the two locals can become
                // 1.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt (FADE == 2))  ) ) 
                    {
                    __context__.SourceCodeLine = 106;
                    MODIFIED_FADEDOWN = (ushort) ( 1 ) ; 
                    }
                
                }
            
            __context__.SourceCodeLine = 109;
            // Both outputs are written on every call, so the previous direction is always cleared,
            // even when the code is unchanged.
            FADEUP_RAISE  .Value = (ushort) (MODIFIED_FADEUP) ; 
            __context__.SourceCodeLine = 110;
            FADEDOWN_LOWER  .Value = (ushort) (MODIFIED_FADEDOWN) ; 
            
            }
            finally { ObjectFinallyHandler(); }
            }
            
        /// <summary>
        /// ButtonUpdate callback that copies BTN unchanged to the analog output; a value of 5 is
        /// sent out as 5.
        /// </summary>
        public void ONBUTTONUPDATE ( ushort BTN ) 
            { 
            try
            {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 115;
            BUTTONPRESS__POUND__  .Value = (ushort) (BTN) ; 
            
            }
            finally { ObjectFinallyHandler(); }
            }
            
        public override object FunctionMain (  object __obj__ ) 
            { 
            try
            {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            
            __context__.SourceCodeLine = 124;
            // Both callbacks are assigned before Initialise, so the object already has handlers
            // when it is set up.
            G_VKP . ButtonUpdate  = (Zenvatix.SimplSharp.Rako.SPlus.SPlusIntegerDelegate) ONBUTTONUPDATE ; 
            __context__.SourceCodeLine = 125;
            G_VKP . FadeUpdate  = (Zenvatix.SimplSharp.Rako.SPlus.SPlusIntegerDelegate) ONFADEUPDATE ; 
            __context__.SourceCodeLine = 126;
            // The hub id goes first and the room number second, each read from its parameter at
            // this point.
            G_VKP . Initialise( (ushort)( PARENTHUBID  .Value ), (ushort)( ROOMNUMBER  .Value )) ; 
            
            
            
            
            
            
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            return __obj__;
            
        }
        
        /// <summary>
        /// Returns 1 for null and 0 otherwise, giving an integer result instead of a bool.
        /// </summary>
        public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
/// <summary>
/// Wraps CEvent so that Reset, Set and Wait return 1 for true and 0 for false.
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
/// Wraps CMutex the same way, turning the bool result of WaitForMutex into 1 or 0.
/// </summary>
public class __CMutex__ : CMutex
{
    public __CMutex__() : base() {}
    
        
    
    public new void Close() { base.Close(); }
    public void ReleaseMutex() { base.ReleaseMutex(); }
    public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
}
		/// <summary>
		/// Non-volatile storage structure that declares no fields.
		/// </summary>
		[SplusStructAttribute(-1, true, false)]
		public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ) 
            {
            }
        }
        
        /// <summary>
        /// Creates each output and parameter and adds it to the matching list under its index, then
        /// attaches the empty NVRAM structure.
        /// </summary>
        public override void LogosSplusInitialize()
        {
        	_SplusNVRAM = new SplusNVRAM(this);
        	FADEUP_RAISE = new Crestron.Logos.SplusObjects.DigitalOutput( FADEUP_RAISE__DigitalOutput__, this );
        	m_DigitalOutputList.Add( FADEUP_RAISE__DigitalOutput__, FADEUP_RAISE );
        	
        	FADEDOWN_LOWER = new Crestron.Logos.SplusObjects.DigitalOutput( FADEDOWN_LOWER__DigitalOutput__, this );
        	m_DigitalOutputList.Add( FADEDOWN_LOWER__DigitalOutput__, FADEDOWN_LOWER );
        	
        	BUTTONPRESS__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( BUTTONPRESS__POUND____AnalogSerialOutput__, this );
        	m_AnalogOutputList.Add( BUTTONPRESS__POUND____AnalogSerialOutput__, BUTTONPRESS__POUND__ );
        	
        	PARENTHUBID = new UShortParameter( PARENTHUBID__Parameter__, this );
        	m_ParameterList.Add( PARENTHUBID__Parameter__, PARENTHUBID );
        	
        	ROOMNUMBER = new UShortParameter( ROOMNUMBER__Parameter__, this );
        	m_ParameterList.Add( ROOMNUMBER__Parameter__, ROOMNUMBER );
        	
        	
        	_SplusNVRAM.PopulateCustomAttributeList( true );
        	
        	NVRAM = _SplusNVRAM;
        }
        public override void LogosSimplSharpInitialize()
        {
        	// G_VKP exists only after this runs, and FunctionMain dereferences it.
        	G_VKP = new SPlusRakoVkp();
        }
        
        public UserModuleClass_RAKO_VIRTUAL_KEYPAD__ZENVATIX__V1_00 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        
        SplusNVRAM _SplusNVRAM = null;
        
    }
    
}
