/*
 * Turns the radio-button choices for block 2 and for the sector trailer into bits of the shared
 * AccessBytes value, shows that value as six hex digits in DisplayAccessConditions, and narrows
 * which choices stay enabled. The block 2 read handlers reset the other block 2 rows and then
 * recompute. The write, increment and decrement handlers apply option rules and recompute only
 * when DisableEvent is false. The read handlers raise DisableEvent while they change buttons, so
 * those nested Checked events do no work. Each recognised combination sets a per-area flag, and
 * OKButton is enabled only when the Block0, Block1, Block2 and ST flags are all true.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleMfp
{
	/// <summary>
	/// Interaction logic for AccessConditions.xaml
	/// </summary>
	public partial class AccessConditions : Window
	{
		/// <summary>
		/// Recomputes the block 2 part of AccessBytes from the four radio rows (read, write,
		/// increment, decrement), then refreshes the hex display. It edits AccessBytes in place, so
		/// bits outside the block 2 masks keep whatever the block 0, block 1 and trailer routines
		/// wrote.
		/// </summary>
		private void Block2AccessConditionBytes()
		{
			// Proceeds only when every row has one of its listed buttons checked. Otherwise
			// AccessBytes and EnableButtonBlock2 stay as they were, but the display below is still
			// refreshed.
			if((Block2ReadKeyB.IsChecked == true || Block2ReadKeyAB.IsChecked == true || Block2ReadNever.IsChecked == true)
			   && (Block2WriteKeyB.IsChecked == true || Block2WriteKeyAB.IsChecked == true || Block2WriteNever.IsChecked == true)
			   && (Block2IncrementKeyB.IsChecked == true || Block2IncrementKeyAB.IsChecked == true || Block2IncrementNever.IsChecked == true)
			   && (Block2DecrementKeyB.IsChecked == true || Block2DecrementKeyAB.IsChecked == true || Block2DecrementNever.IsChecked == true))
			{
				// The first matching combination wins. Each branch ORs in one mask and ANDs with
				// another, which sets some bits and clears others, so the result does not depend
				// on the block 2 bits left from an earlier choice. A mix that matches no branch
				// leaves AccessBytes and EnableButtonBlock2 unchanged.
				if(Block2ReadKeyAB.IsChecked == true && Block2WriteKeyAB.IsChecked == true && Block2IncrementKeyAB.IsChecked == true && Block2DecrementKeyAB.IsChecked ==true)
				{
					AccessBytes |= 1092u;
					AccessBytes &= 4290494463u;
					EnableButtonBlock2 = true;
				}
				else if(Block2ReadKeyAB.IsChecked == true &&  Block2WriteNever.IsChecked == true &&  Block2IncrementNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
				{
					AccessBytes |= 263172u;
					AccessBytes &= 4290756543u;
					EnableButtonBlock2 = true;
				}
				else if(Block2ReadKeyAB.IsChecked == true && Block2WriteKeyB.IsChecked == true  && Block2IncrementNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
				{
					AccessBytes |= 17472u;
					AccessBytes &= 4290510843u;
					EnableButtonBlock2 = true;
				}
				else if(Block2ReadKeyAB.IsChecked == true  && Block2WriteKeyB.IsChecked == true  && Block2IncrementKeyB.IsChecked == true  && Block2DecrementKeyAB.IsChecked == true)
				{
					AccessBytes |= 279552u;
					AccessBytes &= 4290772923u;
					EnableButtonBlock2 = true;
				}
				else if(Block2ReadKeyAB.IsChecked == true && Block2WriteNever.IsChecked == true && Block2IncrementNever.IsChecked == true  && Block2DecrementKeyAB.IsChecked == true)
				{
					AccessBytes |= 4194372u;
					AccessBytes &= 4294687743u;
					EnableButtonBlock2 = true;
				}
				else if(Block2ReadKeyB.IsChecked == true && Block2WriteKeyB.IsChecked == true  && Block2IncrementNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
				{
					AccessBytes |= 4456452u;
					AccessBytes &= 4294949823u;
					EnableButtonBlock2 = true;
				}
				else if(Block2ReadKeyB.IsChecked == true && Block2WriteNever.IsChecked == true && Block2IncrementNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
				{
					AccessBytes |= 4210752u;
					AccessBytes &= 4294704123u;
					EnableButtonBlock2 = true;
				}
				else if(Block2ReadNever.IsChecked == true && Block2WriteNever.IsChecked == true && Block2IncrementNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
				{
					AccessBytes |= 4472832u;
					AccessBytes &= 4294966203u;
					EnableButtonBlock2 = true;
				}
			}

            // "X" gives uppercase hex with no leading zeros, so the chain below pads values
            // shorter than six digits back to six. For example, 0x12345 gives "12345", which
            // becomes "012345".
            AccessString = AccessBytes.ToString("X");
            if (AccessString.Length == 5)
            {
                AccessString = AccessString.Insert(0, "0");}
            else
                if (AccessString.Length == 4)
                { AccessString = AccessString.Insert(0, "00"); }
                else
                    if(AccessString.Length == 3)
                { AccessString = AccessString.Insert(0, "000"); }
                    else
                        if (AccessString.Length == 2)
                        { AccessString = AccessString.Insert(0, "0000"); }
                        else
                            if (AccessString.Length == 1)
                            {
                                AccessString = AccessString.Insert(0, "00000");
                            }
            
			// Moves the last two hex digits to the front, then moves the new last two to index 2,
			// which reverses the order of the three byte pairs. For example, "012345" becomes
			// "450123" and then "452301".
			string Sub1;
			Sub1 = AccessString.Substring(AccessString.Length - 2);
			AccessString = AccessString.Remove(AccessString.Length - 2);
			AccessString = AccessString.Insert(0, Sub1);
			Sub1 = AccessString.Substring(AccessString.Length - 2);
			AccessString = AccessString.Remove(AccessString.Length-2);
			AccessString = AccessString.Insert(2, Sub1);

			// The handler is detached so that writing Text from code does not run
			// Text_Changed_Event, and it is reattached after the writes.
			DisplayAccessConditions.TextChanged -= Text_Changed_Event;
			DisplayAccessConditions.Text = AccessString;
			// OKButton is only ever enabled here. Clearing it is left to the block 2 read
			// handlers, which set it false when they reset the block.
			if(EnableButtonBlock0 == true && EnableButtonBlock1 == true && EnableButtonBlock2 == true && EnableButtonST == true)
			{
				DisplayAccessConditions.Text = "000000";
				this.OKButton.IsEnabled = true;
				DisplayAccessConditions.Text = AccessString;
			}
			DisplayAccessConditions.TextChanged += Text_Changed_Event;
		}

		/// <summary>
		/// Restricts block 2 to the two read-by-key-B combinations handled in
		/// Block2AccessConditionBytes. Increment and decrement are forced to Never, write key A|B
		/// is disabled, and only write key B or Never remains to choose.
		/// </summary>
		private void Block2ReadKeyB_Checked(object sender, RoutedEventArgs e)
		{ 
			// The reset runs only when Block2RdWrIncDec is 0 or 1. Any other value skips straight
			// to the recompute, leaving the other rows as they are.
			if(Block2RdWrIncDec == 0 || Block2RdWrIncDec == 1)
			{
				Block2RdWrIncDec = 1;
				Block2Init();
				// While DisableEvent is true, the write, increment and decrement Checked handlers
				// return at once, so forcing these buttons does not rerun the option rules or
				// recompute midway.
				DisableEvent = true;
				Block2WriteKeyAB.IsEnabled = false;
		   	    Block2WriteKeyAB.IsChecked = false;
				Block2IncrementKeyAB.IsEnabled = false;
			    Block2IncrementKeyAB.IsChecked = false;
				Block2IncrementKeyB.IsEnabled = false;
				Block2IncrementKeyB.IsChecked = false;
		        Block2IncrementNever.IsChecked = true;
				Block2DecrementKeyAB.IsEnabled = false;
		        Block2DecrementKeyAB.IsChecked = false;
				Block2DecrementKeyB.IsEnabled = false; 
				Block2DecrementKeyB.IsChecked = false;
				Block2DecrementNever.IsChecked = true;
				DisableEvent = false;
				// Both are cleared so the dialog cannot be confirmed until a full valid block 2
				// combination is chosen and recognised again.
				this.OKButton.IsEnabled = false;
				EnableButtonBlock2 = false;
			}
            // Runs even when the reset was skipped, so the display always reflects the current
            // buttons.
            Block2AccessConditionBytes();
		}
		/// <summary>
		/// Read by key A|B leaves most choices open. Only decrement key B is disabled, because none
		/// of the read-A|B combinations in Block2AccessConditionBytes uses it.
		/// </summary>
		private void Block2ReadKeyAB_Checked(object sender, RoutedEventArgs e)
		{
			if(Block2RdWrIncDec == 0 || Block2RdWrIncDec == 1)
			{
				Block2RdWrIncDec = 1;
				DisableEvent = true;
                Block2Init();
				Block2DecrementKeyB.IsEnabled = false;
				DisableEvent = false;
				this.OKButton.IsEnabled = false;
				EnableButtonBlock2 = false;
			}
	       Block2AccessConditionBytes();
		}
		/// <summary>
		/// Read Never has just one valid combination, so all other rows are forced to Never and
		/// their key options are disabled.
		/// </summary>
		private void Block2ReadNever_Checked(object sender, RoutedEventArgs e)
		{
            if (Block2RdWrIncDec == 0 || Block2RdWrIncDec == 1)
            {
                Block2RdWrIncDec = 1;
                DisableEvent = true;
                Block2Init();
                Block2WriteKeyB.IsEnabled = false;
                Block2WriteKeyAB.IsEnabled = false;
                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementKeyAB.IsEnabled = false;
                Block2WriteNever.IsChecked = true;
                Block2IncrementNever.IsChecked = true;
                Block2DecrementNever.IsChecked = true;
                DisableEvent = false;
                // Set directly because the forced buttons already form the all-Never combination.
                // The recompute below then applies that branch's masks.
                EnableButtonBlock2 = true;
            }
            Block2AccessConditionBytes();
		}

        /// <summary>
        /// Each write, increment and decrement handler has the same shape: it does nothing while
        /// DisableEvent is set, and otherwise applies the two-button and three-button option rules
        /// before recomputing the bytes.
        /// </summary>
        private void Block2WriteKeyB_Checked(object sender, RoutedEventArgs e)
        {
			// The guard prevents re-entry when a read handler or an options routine checks this
			// button from code.
			if(!DisableEvent)
			{
	            Block2TwoButtonsClickOptions();
	            Block2ThreeButtonsClickOptions();
	            Block2AccessConditionBytes();
		    }
        }

		private void Block2WriteKeyAB_Checked(object sender, RoutedEventArgs e)
		{
			if(!DisableEvent)
			{
	            this.Block2TwoButtonsClickOptions();
	            this.Block2ThreeButtonsClickOptions();
		        Block2AccessConditionBytes();
		    }
		}
		private void Block2WriteNever_Checked(object sender, RoutedEventArgs e)
		{
			if(!DisableEvent)
			{
	            Block2TwoButtonsClickOptions();
	            Block2ThreeButtonsClickOptions();
	            Block2AccessConditionBytes();
		    }
		}
		private void Block2IncrementKeyB_Checked(object sender, RoutedEventArgs e)
		{
			if(!DisableEvent)
			{
	            Block2TwoButtonsClickOptions();
	            Block2ThreeButtonsClickOptions();
	            Block2AccessConditionBytes();
		    }
		}
		private void Block2IncrementKeyAB_Checked(object sender, RoutedEventArgs e)
		{
			if(!DisableEvent)
			{
	            Block2TwoButtonsClickOptions();
	            Block2ThreeButtonsClickOptions();
	            Block2AccessConditionBytes();
		    }
		}
		private void Block2IncrementNever_Checked(object sender, RoutedEventArgs e)
		{
			if(!DisableEvent)
			{
	            Block2TwoButtonsClickOptions();
	            Block2ThreeButtonsClickOptions();
		        Block2AccessConditionBytes();
		    }
		}
		private void Block2DecrementKeyAB_Checked(object sender, RoutedEventArgs e)
		{
			if(!DisableEvent)
			{
	            Block2TwoButtonsClickOptions();
	            Block2ThreeButtonsClickOptions();
		        Block2AccessConditionBytes();
		    }
		}
		private void Block2DecrementNever_Checked(object sender, RoutedEventArgs e)
		{
			if(!DisableEvent)
			{
	            Block2TwoButtonsClickOptions();
	            Block2ThreeButtonsClickOptions();
		        Block2AccessConditionBytes();
		    }
		}
        /// <summary>
        /// Enables every sector trailer button and unchecks all of them except the key A write row.
        /// That row is enabled but keeps its current selection, so the other rows start empty for
        /// the next choice.
        /// </summary>
        private void ACButtonsEnable()
		{
			KeyAWriteKeyA.IsEnabled = true;
			KeyAWriteKeyB.IsEnabled = true;
			KeyAWriteNever.IsEnabled = true;
			KeyBReadKeyA.IsEnabled = true;
			KeyBReadNever.IsEnabled = true;
			KeyBWriteKeyA.IsEnabled = true;
			KeyBWriteKeyB.IsEnabled = true;
			KeyBWriteNever.IsEnabled = true;
			AccessConditionsReadKeyA.IsEnabled = true;
			AccessConditionsReadKeyAB.IsEnabled = true;
			AccessConditionsWriteKeyA.IsEnabled = true;
			AccessConditionsWriteKeyB.IsEnabled = true;
			AccessConditionsWriteNever.IsEnabled = true;
			KeyBReadKeyA.IsChecked = false;
			KeyBReadNever.IsChecked = false;
			KeyBWriteKeyA.IsChecked = false;
			KeyBWriteKeyB.IsChecked = false;
			KeyBWriteNever.IsChecked = false;
			AccessConditionsReadKeyA.IsChecked = false;
			AccessConditionsReadKeyAB.IsChecked = false;
			AccessConditionsWriteKeyA.IsChecked = false;
			AccessConditionsWriteKeyB.IsChecked = false;
			AccessConditionsWriteNever.IsChecked = false;			
		}

		/// <summary>
		/// Recomputes the sector trailer part of AccessBytes from five rows: key A write,
		/// access-condition read and write, and key B read and write. It follows the same pattern
		/// as Block2AccessConditionBytes but sets EnableButtonST.
		/// </summary>
		private void AccessConditionBytesST()
		{
			// Branches are tested in order, and each uses the same OR-then-AND pair of masks. A
			// combination that matches no branch leaves AccessBytes and EnableButtonST as they
			// were.
			if(KeyAWriteKeyA.IsChecked == true && AccessConditionsReadKeyA.IsChecked == true && AccessConditionsWriteNever.IsChecked == true && KeyBReadKeyA.IsChecked == true &&
		       KeyBWriteKeyA.IsChecked == true)
			{
				AccessBytes |= 2184u;
				AccessBytes &= 4286021631u;
				EnableButtonST = true;
			}
			else if(KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyA.IsChecked == true && AccessConditionsWriteNever.IsChecked == true && KeyBReadKeyA.IsChecked == true &&
		       KeyBWriteNever.IsChecked == true)
			{
				AccessBytes |= 526344u;
				AccessBytes &= 4286545791u;
				EnableButtonST = true;
			}
			else if(KeyAWriteKeyB.IsChecked == true && AccessConditionsReadKeyAB.IsChecked == true && AccessConditionsWriteNever.IsChecked == true && KeyBReadNever.IsChecked == true &&
		       KeyBWriteKeyB.IsChecked == true)
			{
				AccessBytes |= 34944u;
				AccessBytes &= 4286054391u;
				EnableButtonST = true;
			}
			else if(KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyAB.IsChecked == true && AccessConditionsWriteNever.IsChecked == true && KeyBReadNever.IsChecked == true &&
		       KeyBWriteNever.IsChecked == true)
			{
				AccessBytes |= 559104u;
				AccessBytes &= 4286578551u;
				EnableButtonST = true;
			}
			else if(KeyAWriteKeyA.IsChecked == true && AccessConditionsReadKeyA.IsChecked == true && AccessConditionsWriteKeyA.IsChecked == true && KeyBReadKeyA.IsChecked == true &&
		       KeyBWriteKeyA.IsChecked == true)
			{
				AccessBytes |= 8388744u;
				AccessBytes &= 4294408191u;
				EnableButtonST = true;
			}
			else if(KeyAWriteKeyB.IsChecked == true && AccessConditionsReadKeyAB.IsChecked == true && AccessConditionsWriteKeyB.IsChecked == true && KeyBReadNever.IsChecked == true &&
		       KeyBWriteKeyB.IsChecked == true)
			{
				AccessBytes |= 8912904u;
				AccessBytes &= 4294932351u; 
				EnableButtonST = true;
			}
            else if(KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyAB.IsChecked == true && AccessConditionsWriteKeyB.IsChecked == true && KeyBReadNever.IsChecked == true &&
		       KeyBWriteNever.IsChecked == true)
			{
				AccessBytes |= 8421504u;
				AccessBytes &= 4294440951u; 
				EnableButtonST = true;
			}
			else if(KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyAB.IsChecked == true && AccessConditionsWriteNever.IsChecked == true && KeyBReadNever.IsChecked == true &&
		       KeyBWriteNever.IsChecked == true)
			{
				AccessBytes |= 8945664u;
				AccessBytes &= 4294965111u; 
				EnableButtonST = true;
			}

            // The padding to six digits and the byte-pair reversal work as in
            // Block2AccessConditionBytes. For example, "ABCDEF" becomes "EFCDAB".
            AccessString = AccessBytes.ToString("X");
            if (AccessString.Length == 5)
            {
                AccessString = AccessString.Insert(0, "0");
            }
            else
                if (AccessString.Length == 4)
                { AccessString = AccessString.Insert(0, "00"); }
                else
                    if (AccessString.Length == 3)
                    { AccessString = AccessString.Insert(0, "000"); }
                    else
                        if (AccessString.Length == 2)
                        { AccessString = AccessString.Insert(0, "0000"); }
                        else
                            if (AccessString.Length == 1)
                            {
                                AccessString = AccessString.Insert(0, "00000");
                            }
            string Sub1;
            Sub1 = AccessString.Substring(AccessString.Length - 2);
            AccessString = AccessString.Remove(AccessString.Length - 2);
            AccessString = AccessString.Insert(0, Sub1);
            Sub1 = AccessString.Substring(AccessString.Length - 2);
            AccessString = AccessString.Remove(AccessString.Length - 2);
            AccessString = AccessString.Insert(2, Sub1);
			// The display is written with Text_Changed_Event detached, and the same four flags
			// gate OKButton as in the block 2 routine.
			DisplayAccessConditions.TextChanged -= Text_Changed_Event;
			DisplayAccessConditions.Text = AccessString;
			if(EnableButtonBlock0 == true && EnableButtonBlock1 == true && EnableButtonBlock2 == true && EnableButtonST == true)
			{
				DisplayAccessConditions.Text = "000000";
				this.OKButton.IsEnabled = true;
				DisplayAccessConditions.Text = AccessString;
			}
			DisplayAccessConditions.TextChanged += Text_Changed_Event;
		}

		/// <summary>
		/// Narrows the trailer choices once key A write is Never, so that only combinations listed
		/// in AccessConditionBytesST stay selectable. It does nothing unless KeyAWriteNever is
		/// checked. Every branch forces key B write to Never and disables its key A and key B
		/// options.
		/// </summary>
		private void ACTwoButtonsClickOptions()
		{
			// Raised so that the IsChecked changes below do not run handlers that check
			// DisableEvent. The flag is cleared at the end without recomputing the bytes.
			DisableEvent = true;
			// Order matters, because only the first matching pair is applied. For example, with
			// key A write Never and access read key A both checked, the first branch forces access
			// write Never, key B read key A and key B write Never. That is the only listed
			// combination with those two choices.
			if(KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyA.IsChecked == true)
			{
				AccessConditionsWriteNever.IsEnabled = true;
				AccessConditionsWriteNever.IsChecked = true;
				AccessConditionsWriteKeyA.IsEnabled = false;
				AccessConditionsWriteKeyB.IsEnabled = false;
				KeyBReadKeyA.IsEnabled = true;
				KeyBReadKeyA.IsChecked = true;
				KeyBReadNever.IsEnabled = false;
				KeyBWriteNever.IsEnabled = true;
				KeyBWriteNever.IsChecked =true;
				KeyBWriteKeyA.IsEnabled = false;
				KeyBWriteKeyB.IsEnabled = false;
			}
			else if(KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyAB.IsChecked == true)
			{
				AccessConditionsWriteNever.IsEnabled = true;
				AccessConditionsWriteKeyB.IsEnabled = true;
				AccessConditionsWriteKeyA.IsEnabled = false;
				KeyBReadNever.IsEnabled = true;
				KeyBReadNever.IsChecked = true;
				KeyBReadKeyA.IsEnabled = false;
				KeyBWriteNever.IsEnabled = true;
				KeyBWriteNever.IsChecked = true;
				KeyBWriteKeyA.IsEnabled = false;
				KeyBWriteKeyB.IsEnabled = false;
			}
			else if(KeyAWriteNever.IsChecked == true && AccessConditionsWriteNever.IsChecked == true)
			{
				AccessConditionsReadKeyA.IsEnabled = true;
				AccessConditionsReadKeyAB.IsEnabled = true;
				KeyBReadNever.IsEnabled = true;
				KeyBReadKeyA.IsEnabled = true;
				KeyBWriteNever.IsEnabled = true;
				KeyBWriteNever.IsChecked = true;
				KeyBWriteKeyA.IsEnabled = false;
				KeyBWriteKeyB.IsEnabled = false;
			}
			else if(KeyAWriteNever.IsChecked == true && AccessConditionsWriteKeyB.IsChecked == true)
			{
				AccessConditionsReadKeyAB.IsEnabled = true;
				AccessConditionsReadKeyAB.IsChecked = true;
				AccessConditionsReadKeyA.IsEnabled = false;
				KeyBReadNever.IsEnabled = true;
				KeyBReadNever.IsChecked = true;
				KeyBReadKeyA.IsEnabled = false;
				KeyBWriteNever.IsEnabled = true;
				KeyBWriteNever.IsChecked = true;
				KeyBWriteKeyA.IsEnabled = false;
				KeyBWriteKeyB.IsEnabled = false;
			}
			else if(KeyAWriteNever.IsChecked == true && KeyBReadKeyA.IsChecked == true)
			{
				AccessConditionsReadKeyA.IsEnabled = true;
				AccessConditionsReadKeyA.IsChecked = true;
				AccessConditionsReadKeyAB.IsEnabled = false;
				AccessConditionsWriteNever.IsEnabled = true;
				AccessConditionsWriteNever.IsChecked = true;
				AccessConditionsWriteKeyB.IsEnabled = false;
				AccessConditionsWriteKeyA.IsEnabled = false;
				KeyBWriteNever.IsEnabled = true;
				KeyBWriteNever.IsChecked = true;
				KeyBWriteKeyA.IsEnabled = false;
				KeyBWriteKeyB.IsEnabled = false;
				KeyBReadNever.IsEnabled = false;
			}
			else if(KeyAWriteNever.IsChecked == true && KeyBReadNever.IsChecked == true)
			{
				AccessConditionsReadKeyAB.IsEnabled = true;
				AccessConditionsReadKeyAB.IsChecked = true;
				AccessConditionsReadKeyA.IsEnabled = false;
				AccessConditionsWriteNever.IsEnabled = true;
				AccessConditionsWriteKeyB.IsEnabled = true;
				AccessConditionsWriteKeyA.IsEnabled = false;
				KeyBWriteNever.IsEnabled = true;
				KeyBWriteNever.IsChecked = true;
				KeyBWriteKeyA.IsEnabled = false;
				KeyBWriteKeyB.IsEnabled = false;
				KeyBReadKeyA.IsEnabled = false;
			}
		// Cleared after every branch and also when nothing matched, so later Checked events are
		// handled normally again.
		DisableEvent = false;
		}
	}
}
