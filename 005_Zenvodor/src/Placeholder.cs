namespace Zenvodor { }
