/*
 * A bindable menu entry whose Text and Enabled pass through BaseEntity.Set with their property
 * names.
 */
using System;
namespace CalvaVo.FieldSoftware.View { public class DialogMenuViewModel : BaseEntity { private string text; private bool enabled;

public Action Action { get; set; }

public bool Enabled { get { return enabled; } set { Set(ref enabled, value, "Enabled"); } }

public string Text { get { return text; } set { Set(ref text, value, "Text"); } } } }
