using System;

namespace Privifen.CommLib
{
  /// <summary>
  /// Base class for classes that being passing data to state callback events
  /// </summary>
  public class RossBaseArgs : EventArgs
  {
    #region Members

    /// <summary>
    /// Gets or sets the source.
    /// </summary>
    /// <value>The source.</value>
    public string Source { get; set; } = string.Empty;


    #endregion Members

    #region Construction

    /// <summary>
    /// Initializes a new <see cref="RossBaseArgs"/> class.
    /// </summary>
    public RossBaseArgs()
    {
    }

    #endregion Construction
  }

  /// <summary>
  /// Class for raw command data
  /// </summary>
  public class RossRawCmdArgs : RossBaseArgs
  {
    /// <summary>
    /// Gets or sets the name of the command.
    /// </summary>
    /// <value>The name of the command.</value>
    public string CommandName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the parameters.
    /// </summary>
    /// <value>The parameters.</value>
    public string Parameters { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the data.
    /// </summary>
    /// <value>The data.</value>
    public byte[]? Data { get; set; }

    /// <summary>
    /// Initializes a new <see cref="RossRawCmdArgs"/> class.
    /// </summary>
    public RossRawCmdArgs()
    {
    }

  }

  /// <summary>
  /// Class for command plus up to 4 parameters
  /// </summary>
  public class RossParamItemsArgs : RossBaseArgs
  {
    /// <summary>
    /// Gets or sets the name of the command.
    /// </summary>
    /// <value>The name of the command.</value>
    public string CommandName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the parameters.
    /// </summary>
    /// <value>The parameters.</value>
    public string[]? Parameters { get; set; }

    /// <summary>
    /// Initializes a new <see cref="RossParamItemsArgs"/> class.
    /// </summary>
    public RossParamItemsArgs()
    {
    }
  }

  /// <summary>
  /// Class for GPI command with index
  /// </summary>
  public class RossGpiCmdArgs : RossBaseArgs
  {
    /// <summary>
    /// Gets or sets the index.
    /// </summary>
    /// <value>The index.</value>
    public int Index { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="RossGpiCmdArgs"/> class.
    /// </summary>
    public RossGpiCmdArgs()
    {
    }
  }

  /// <summary>
  /// Class for commands with name parameter
  /// </summary>
  public class RossNameCmdArgs : RossBaseArgs
  {
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Initializes a new <see cref="RossNameCmdArgs"/> class.
    /// </summary>
    public RossNameCmdArgs()
    {
    }
  }

  /// <summary>
  /// Class for custom control commands
  /// </summary>
  public class RossCustomControlCmdArgs : RossBaseArgs
  {
    /// <summary>
    /// Gets or sets the bank.
    /// </summary>
    /// <value>The bank.</value>
    public int Bank { get; set; }

    /// <summary>
    /// Gets or sets the control.
    /// </summary>
    /// <value>The control.</value>
    public int CC { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="RossCustomControlCmdArgs"/> class.
    /// </summary>
    public RossCustomControlCmdArgs()
    {
    }
  }

  /// <summary>
  /// Class for clear frame buffer commands
  /// </summary>
  public class RossClearFrameBuffersArgs : RossBaseArgs
  {
    /// <summary>
    /// Gets or sets the number.
    /// </summary>
    /// <value>The number.</value>
    public int Number { get; set; }

    /// <summary>
    /// Gets or sets the layer.
    /// </summary>
    /// <value>The layer.</value>
    public int? Layer { get; set; }

    /// <summary>
    /// Initializes a new <see cref="RossClearFrameBuffersArgs"/> class.
    /// </summary>
    public RossClearFrameBuffersArgs()
    {
    }
  }

  /// <summary>
  /// Class for take id, buffer and layer
  /// </summary>
  public class RossTakeidBufferLayerCmdArgs : RossBaseArgs
  {
    /// <summary>
    /// Gets or sets the take id.
    /// </summary>
    /// <value>The take id.</value>
    public int TakeId { get; set; }

    /// <summary>
    /// Gets or sets the buffer.
    /// </summary>
    /// <value>The buffer.</value>
    public int Buffer { get; set; }

    /// <summary>
    /// Gets or sets the layer.
    /// </summary>
    /// <value>The layer.</value>
    public int Layer { get; set; }

    /// <summary>
    /// Initializes a new <see cref="RossTakeidBufferLayerCmdArgs"/> class.
    /// </summary>
    public RossTakeidBufferLayerCmdArgs()
    {
    }
  }
}
