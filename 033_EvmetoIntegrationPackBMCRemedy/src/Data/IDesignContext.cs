/*
 * Defines designer-side contexts that the activities narrow step by step. IDesignContext lists
 * applications and adds inputs, WithApplication gives an application's regular and data forms, and
 * WithForm gives a form's fields plus builder methods. Each Add method returns a form context, so
 * calls chain, as in AddFilters().AddOutputs().
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public interface IDesignContext : IActivityDesigner
    {
        IEnumerable<string> Applications { get; }
        IRuntimeValue GetInputValue(string name);

        IDesignContextWithApplication WithApplication(string application);
        IDesignContextWithForm WithForm(string form);
    }

    public interface IDesignContextWithApplication
    {
        IEnumerable<string> RegularForms { get; }
        IEnumerable<string> DataForms { get; }
    }

    public interface IDesignContextWithForm
    {
        IEnumerable<string> AllFields { get; }

        IDesignContextWithForm AddInputsForNewRequest();
        IDesignContextWithForm AddInputsToUpdateRequest();
        IDesignContextWithForm AddInputsForUploadAttachment();
        IDesignContextWithForm AddInputsForDownloadAttachment();
        IDesignContextWithForm AddOutputs();
        IDesignContextWithForm AddFilters();
    }
}
