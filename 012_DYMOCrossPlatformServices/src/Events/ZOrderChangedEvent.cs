/*
 * A z-order event whose payload pairs one of four ordering instructions with the ILabelObject held
 * in sender.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
    public enum EZOrderInstructions
    {
        BringToFront,
        BringForwards,
        SendBackwards,
        SendToBack
    }

    public class ZOrderInstructionsHolder
	{
		/// <summary>
		/// These are public fields, not properties. Instruction is BringToFront if left unset.
		/// </summary>
		public EZOrderInstructions Instruction;
		public ILabelObject sender;
	}

    public class ZOrderChangedEvent : ServiceImplementations.EventService.DYMOEvent<ZOrderInstructionsHolder>
	{
	}
}
