// 替身：Carpa 框架的校验特性 NotEmpty（Carpa.Web.Validation.Validators）：标出页面提交时不能为空的字段。
using System;

namespace Carpa.Web.Validation.Validators
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class NotEmptyAttribute : Attribute
    {
    }
}
