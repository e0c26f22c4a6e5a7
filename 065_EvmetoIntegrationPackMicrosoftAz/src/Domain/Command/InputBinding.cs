/*
 * Base for direct and indirect input bindings; each subclass passes itself to the binder in
 * BindInput, so the binder receives its concrete type.
 */
using System;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public abstract class InputBinding
  {
    protected InputBinding(string internalName, Type inputType)
    {
      InternalName = internalName;
      InputType = inputType;
    }

    public string InternalName { get; set; }

    public Type InputType { get; set; }

    public abstract void BindInput(IInputBinder binder);
  }
}
