/*
 * Input binding whose internal name is left empty; the target's name comes from
 * InternalNameProvider, and DisplayName names the source input.
 */
using System;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class IndirectInputBinding : InputBinding
  {
    public IndirectInputBinding(string targetNameProvider, Type inputType, string sourceName)
      : base("", inputType)
    {
      InternalNameProvider = targetNameProvider;
      DisplayName = sourceName;
    }

    public string DisplayName { get; private set; }

    public string InternalNameProvider { get; private set; }

    public override void BindInput(IInputBinder binder)
    {
      binder.AddAdRequestInput(this);
    }
  }
}
