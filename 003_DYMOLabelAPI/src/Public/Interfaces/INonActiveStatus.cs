/*
 * Reads whether non-active status is enabled and sets it asynchronously.
 */
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface INonActiveStatus
    {
        bool NonActiveStatusEnabled { get; }

        Task SetNonActiveStatusEnabled(bool paramValue);
    }
}
