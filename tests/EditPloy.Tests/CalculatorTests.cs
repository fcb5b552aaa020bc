using Xunit;

public class CalculatorTests : AppTest
{
    [Fact]
    public void EmptyFormulaSaysSo()
    {
        Assert.Equal("输入为空", CalculatorFunction.Instance.Cal(""));
    }
}
