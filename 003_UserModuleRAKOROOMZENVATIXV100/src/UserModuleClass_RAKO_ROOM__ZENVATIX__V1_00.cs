using System;
using Crestron.SimplSharp;                          	// For Basic SIMPL#Pro classes


using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;

using Zenvatix.SimplSharp.Rako;
using Zenvatix.SimplSharp.Rako.SPlus;

namespace UserModule_RAKO_ROOM__ZENVATIX__V1_00
{
    #region Class UserModuleClass_RAKO_ROOM__ZENVATIX__V1_00. ########################################################
    /// <summary>
    /// Class used to define the user module that has been loaded into the generic processor.
    /// </summary>
    public class UserModuleClass_RAKO_ROOM__ZENVATIX__V1_00 : SplusObject
    {
        #region > Global Declarations.

        #region > SIMPL Symbol/Compiler stuff...
        #region > Bound Input and Output.
        // inputs...
        const uint ROOMOFF__DigitalInput__ = 0;
        /// <summary>
        /// Indices are counted separately for each signal type, so this analog input shares index 0
        /// with ROOMOFF.
        /// </summary>
        const uint RECALLSCENE__POUND____AnalogSerialInput__ = 0;

        // outputs...
        const uint ISON__DigitalOutput__ = 0;
        /// <summary>
        /// The digital outputs are numbered in order, with ISON at 0 and ISOFF at 1. CURRENTSCENE#
        /// starts its own analog numbering at 0.
        /// </summary>
        const uint ISOFF__DigitalOutput__ = 1;
        const uint CURRENTSCENE__POUND____AnalogSerialOutput__ = 0;

        Crestron.Logos.SplusObjects.DigitalInput ROOMOFF;
        Crestron.Logos.SplusObjects.AnalogInput RECALLSCENE__POUND__;
        Crestron.Logos.SplusObjects.DigitalOutput ISON;
        Crestron.Logos.SplusObjects.DigitalOutput ISOFF;
        Crestron.Logos.SplusObjects.AnalogOutput CURRENTSCENE__POUND__;
        #endregion


        #region > Parameter Provided Data.
        const uint PARENTHUBID__Parameter__ = 10;
        const uint ROOMNUMBER__Parameter__ = 11;

        Crestron.Logos.SplusObjects.UShortParameter PARENTHUBID;
        Crestron.Logos.SplusObjects.UShortParameter ROOMNUMBER;
        #endregion
        #endregion


        #region > Userspace declarations.
        static CCriticalSection g_criticalSection = new CCriticalSection();

        // Declare the object that's going to do everything...
        SPlusRakoRoom G_ROOM;

        SplusNVRAM _SplusNVRAM;
        #endregion
        #endregion


        #region > Symbol definitions.
        #region > Local events, SIMPL LINKING.
        object ROOMOFF_OnPush_0(Object __EventInfo__)
        { // SIMPL Event Tag, Object that is used to invoke:
            SignalEventArgs __info__ = (SignalEventArgs)__EventInfo__;
            try
            { // This is the 'Entry-Point' for all SIMPL Events attached to the symbol... Invoke the method below:
                SplusExecutionContext __context__ = SplusThreadStartCode(__info__);

                __context__.SourceCodeLine = 97;

                { // Delineated Code Block:
                    // A room-off press is sent as scene 0, the same value that ONROOMUPDATE
                    // reports as off, so this is the only thing that distinguishes it from an
                    // analog recall.
                    G_ROOM.RecallScene(0);
                }
            }
            catch (Exception __exception__)
            {
                ObjectCatchHandler(__exception__);
            }
            finally
            {
                ObjectFinallyHandler(__info__);
            }
            return this;
        }
        object RECALLSCENE__POUND___OnChange_1(Object __EventInfo__)
        { // SIMPL Event Tag, Object that is used to invoke:
            SignalEventArgs __info__ = (SignalEventArgs)__EventInfo__;
            try
            { // This is the 'Entry-Point' for all SIMPL Events attached to the symbol... Invoke the method below:
                SplusExecutionContext __context__ = SplusThreadStartCode(__info__);

                __context__.SourceCodeLine = 103;

                { // Delineated Code Block:
                    // The analog value is passed through unchanged, so a value of 0 here acts
                    // exactly like a ROOMOFF press.
                    G_ROOM.RecallScene(RECALLSCENE__POUND__.UshortValue);
                }
            }
            catch (Exception __exception__)
            {
                ObjectCatchHandler(__exception__);
            }
            finally
            {
                ObjectFinallyHandler(__info__);
            }
            return this;
        }
        /// <summary>
        /// Called by G_ROOM through the RoomUpdate delegate. Unlike the input handlers, there is no
        /// catch block, so an exception leaves this method after ObjectFinallyHandler has run.
        /// </summary>
        public void ONROOMUPDATE(ushort SCENE)
        { // Callback event handler:
            try
            { // This is the 'Entry-Point' for all SIMPL Callback Events attached to the symbol... Invoke the method below:
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();

                __context__.SourceCodeLine = 107;

                { // Delineated Code Block:
                    // Any nonzero scene counts as on and only scene 0 counts as off, so ISON and
                    // ISOFF always end up opposite to each other.
                    if ( Functions.TestForTrue ( Functions.BoolToInt ( SCENE > 0 ) ) )
                    { /* Begin - If Code Block */ 
                        __context__.SourceCodeLine = 109;
                        // ISOFF is cleared before ISON is raised, so the two outputs are never
                        // high at the same moment.
                        ISOFF.Value = ((ushort)(0));
                        __context__.SourceCodeLine = 110;
                        ISON.Value = ((ushort)(1));
                    } /* End - If Code Block */ 
                    else
                    { /* Begin - Else Code Block */ 
                        __context__.SourceCodeLine = 114;
                        // ISON is dropped before ISOFF is raised, for the same reason as in the on
                        // branch.
                        ISON.Value = ((ushort)(0));
                        __context__.SourceCodeLine = 115;
                        ISOFF.Value = ((ushort)(1));
                    } /* End Else Code Block */ 
                    __context__.SourceCodeLine = 117;
                    
                    // The scene number is written after the indicators in both branches. The same
                    // value that decided on or off is passed through, so 0 shows here together
                    // with ISOFF high.
                    CURRENTSCENE__POUND__.Value = (ushort) ( SCENE ) ;
                }
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }
        #endregion
        #endregion


        #region > SIMPL 'MAIN' Function.
        public override object FunctionMain (   object __obj__ )
        {
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();

                __context__.SourceCodeLine = 126;
                // The callback is attached before Initialise, so the module can already take any
                // room update that follows initialisation.
                G_ROOM.RoomUpdate = new SPlusIntegerDelegate( ONROOMUPDATE );
                __context__.SourceCodeLine = 127;
                // Both parameters are ushort values that are fixed at load time. Changing them
                // takes effect only when the module starts again.
                G_ROOM.Initialise((ushort)( PARENTHUBID  .Value ), (ushort)( ROOMNUMBER  .Value ));
                
            }
            catch(Exception __exception__)
            {
                ObjectCatchHandler(__exception__);
                
            }
            finally 
            {
                ObjectFinallyHandler();
                
            }
            return __obj__;
        }
        #endregion


        #region > SIMPL Symbol/Compiler stuff...
        public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM( this );
            
            
            ROOMOFF = new Crestron.Logos.SplusObjects.DigitalInput( ROOMOFF__DigitalInput__, this );
            m_DigitalInputList.Add( ROOMOFF__DigitalInput__, ROOMOFF );
            
            ISON = new Crestron.Logos.SplusObjects.DigitalOutput( ISON__DigitalOutput__, this );
            m_DigitalOutputList.Add( ISON__DigitalOutput__, ISON );
            
            ISOFF = new Crestron.Logos.SplusObjects.DigitalOutput( ISOFF__DigitalOutput__, this );
            m_DigitalOutputList.Add( ISOFF__DigitalOutput__, ISOFF );
            
            RECALLSCENE__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( RECALLSCENE__POUND____AnalogSerialInput__, this );
            m_AnalogInputList.Add( RECALLSCENE__POUND____AnalogSerialInput__, RECALLSCENE__POUND__ );
            
            CURRENTSCENE__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CURRENTSCENE__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENTSCENE__POUND____AnalogSerialOutput__, CURRENTSCENE__POUND__ );
            
            PARENTHUBID = new Crestron.Logos.SplusObjects.UShortParameter( PARENTHUBID__Parameter__, this );
            m_ParameterList.Add( PARENTHUBID__Parameter__, PARENTHUBID );
            
            ROOMNUMBER = new Crestron.Logos.SplusObjects.UShortParameter( ROOMNUMBER__Parameter__, this );
            m_ParameterList.Add( ROOMNUMBER__Parameter__, ROOMNUMBER );
            
            
            // Only the push edge is handled, so releasing ROOMOFF does nothing.
            ROOMOFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( ROOMOFF_OnPush_0, false ) );
            // This fires when the analog input changes value and is the only way a scene other
            // than 0 can be recalled.
            RECALLSCENE__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( RECALLSCENE__POUND___OnChange_1, false ) );
            
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            NVRAM = _SplusNVRAM;
        }
        
        public override void LogosSimplSharpInitialize()
        {
            // Both the event handlers and FunctionMain call G_ROOM without a null check, so they
            // assume this object has already been created.
            G_ROOM = new SPlusRakoRoom();
        }
        
        public UserModuleClass_RAKO_ROOM__ZENVATIX__V1_00 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        
        
        /// <summary>
        /// Returns an int rather than a bool, 1 for null and 0 otherwise, so S+ code can test the
        /// result as an integer.
        /// </summary>
        public int IsNull ( object obj )
        {
            return (obj == null) ? 1 : 0;
        }
        
        
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
            
        }
        
        
        /// <summary>
        /// Each bool result from CEvent is converted to 1 or 0 for S+ callers. For Wait, 0 means
        /// the event was not set before the timeout ran out.
        /// </summary>
        public class __CEvent__ : CEvent
        { // Class Wrapping CEvent
            public __CEvent__() : base() {}  // Initialize an instance of CEvent
            public void Close () { base.Close(); } // Close the Event
            public int Reset() { return base.Reset() ? 1 : 0; } // Reset the event to a unset state
            public int Set() { return base.Set() ? 1 : 0; } // Set the event to a set state
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; } // Wait for a specified time and set the event when successful
        }
        
        /// <summary>
        /// WaitForMutex gives 1 when the mutex was acquired and 0 when it was not. ReleaseMutex
        /// should only follow a result of 1.
        /// </summary>
        public class __CMutex__ : CMutex
        { // Class Wrapping CMutex
            public __CMutex__() : base() {} // Initialize an instance of CMutex
            public void Close() { base.Close(); } // Close the mutex
            public void ReleaseMutex() { base.ReleaseMutex(); } // Releases the Mutex object
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; } // Blocks the current thread until the current WaitHandle receives a signal
        }
        #endregion
    }
    #endregion
}
